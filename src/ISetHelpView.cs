/// <summary>
/// Implemented by views that display a QuickMessage as help content.
/// </summary>
public interface ISetHelpView
{
    void SetView(QuickMessage m);
}
