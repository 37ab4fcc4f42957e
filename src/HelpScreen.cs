/*
 * A MenuScreen subclass that adds no behaviour; everything comes from the base class.
 */
using UnityEngine;


public class HelpScreen : MenuScreen
{


}
