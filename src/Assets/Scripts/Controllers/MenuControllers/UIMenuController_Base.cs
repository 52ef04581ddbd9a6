using UnityEngine;

// base for the menu panel controllers: they hear the Messenger events through MessengerEnabledBehavior
public class UIMenuController_Base : MessengerEnabledBehavior
{
}
