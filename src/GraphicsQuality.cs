/// <summary>
/// Two graphics quality levels, low and high.
/// </summary>
public enum GraphicsQuality { low, high}
