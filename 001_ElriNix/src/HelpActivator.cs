using UnityEngine;

public class HelpActivator : MouseHandler
{
    public void Perform()
    {
        if (TaskController.ControllerState == 3)
        {
            return;
        }

        // Only a button at -60 px or lower reacts; -59 is rejected.
        if (guiTexture.pixelInset.y > -60) // чтобы нельзя было нажать в режиме Scale+detailed
        {
            return;
        }

        SoundManagerController.PlaySound(SoundType.onClick);

        JavaConnector.OnGameCenterClicked(1); // показать диалог со словарем
        // The parent's Perform also runs; a parent without one is skipped quietly.
        transform.parent.SendMessage("Perform", SendMessageOptions.DontRequireReceiver);
    }
}
