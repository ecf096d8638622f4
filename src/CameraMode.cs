/// <summary>
/// Names three camera modes: Tracking, Dolly and Freehand.
/// </summary>
public enum CameraMode
{
	Tracking, 
	Dolly,
	Freehand
}
