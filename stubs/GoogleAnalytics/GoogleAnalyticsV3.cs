// Stand-in for the Google Analytics plugin for Unity (GoogleAnalyticsV3, reached through its
// static instance): prints each event, screen, item, transaction and social hit it is told.
using UnityEngine;

/// <summary>
/// Analytics hits, printed.
/// </summary>
public class GoogleAnalyticsV3
{
    public static readonly GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();

    public void LogScreen(string title)
    {
        Print("screen " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Print("event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }

    public void LogItem(string transactionId, string name, string sku, string category, double price, long quantity, string currencyCode)
    {
        Print("item " + transactionId + " / " + name + " / " + sku + " / " + category + " / " + price + " x" + quantity + " " + currencyCode);
    }

    public void LogTransaction(string transactionId, string affiliation, double revenue, double tax, double shipping)
    {
        Print("transaction " + transactionId + " / " + affiliation + " / " + revenue + " / tax " + tax + " / shipping " + shipping);
    }

    public void LogSocial(string socialNetwork, string socialAction, string socialTarget)
    {
        Print("social " + socialNetwork + " / " + socialAction + " / " + socialTarget);
    }

    private static void Print(string line)
    {
        Debug.Log("[Analytics] " + line);
    }
}
