/// <summary>
/// The runner's input that a map guide step (a guide row with Action 3) waits for, as its
/// ActionParam1; the guide dialog shows the same value as its arrow (up, down, left, right).
/// </summary>
public class TutorialOperate
{
    public const int Jump = 1;
    public const int Glide = 2;
    public const int ChangeLineLeft = 3;
    public const int ChangeLineRight = 4;
}
