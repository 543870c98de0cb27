/// <summary>
/// A manager the splash screen starts in turn; it calls back when the next one may start.
/// </summary>
public interface IInitCallBack
{
    void Init(System.Action callBack);
}
