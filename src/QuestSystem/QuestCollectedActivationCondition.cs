/*
 * Fulfilled follows the referenced Quest's Collected flag instead of the stored value.
 */
namespace QuestSystem
{
    public class QuestCollectedActivationCondition : ActivationCondition
    {
        public Quest Quest;

        public override bool Fulfilled => Quest.Collected;
    }
}
