/*
 * Declares an empty internal class with no members or behaviour.
 */
using Facebook.Unity;
using Facebook.Unity.Mobile;
using Facebook.Unity.Mobile.Android;

internal class fb {}
