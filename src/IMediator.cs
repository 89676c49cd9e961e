/// <summary>
/// Life cycle of a screen mediator (implemented by UIMediator).
/// </summary>
public interface IMediator
{
    void OnRegister();
    void OnUnRegister();
    void OnOpen();
    void OnClose();
    void ToOpenMenu();
    void ToCloseMenu();
}
