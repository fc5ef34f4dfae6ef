/// <summary>
/// Two quick help kinds: Alert and Info.
/// </summary>
public enum QuickHelpType { Alert, Info }
