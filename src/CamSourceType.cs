/// <summary>
/// Which puzzle camera a touch is cast through: the perspective or the orthographic one.
/// </summary>
public enum CamSourceType
{
	perspective,
	orthographic
}
