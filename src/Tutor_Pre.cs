/// <summary>
/// Guide trigger conditions raised by the quests.
/// </summary>
public class Tutor_Pre
{
    public class ConditionType
    {
        public const int QUEST_ITEM_GET = 2;
    }
}
