/*
 * Button whose action runs the delegate assigned to onButtonAction.
 */
using System;

public class InGameButton : GameMenuButton {
    public Action onButtonAction;

    public override void ButtonAction() {
        onButtonAction();
    }
}
