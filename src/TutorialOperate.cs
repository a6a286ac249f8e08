/// <summary>
/// The runner's input that a map guide step (a guide row with Action 3) waits for, as its
/// ActionParam1.
/// </summary>
public class TutorialOperate
{
    public const int Jump = 1;
    public const int ChangeLineLeft = 2;
    public const int ChangeLineRight = 3;
    public const int Glide = 4;
}
