// What MovieSlider finds in a collider's userData: told when a drag moves the button.
public interface IButtonNotification
{
    void OnButtonMoved(float delta);
}
