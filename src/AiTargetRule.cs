namespace Planetbase
{
    // Small piece of AI behavior that decides what the character should do with its current target.
    public abstract class AiTargetRule
    {
        // Character decides whether this rule applies.
        // If the rule applies, an interaction or action is usually started and the rule returns true.
        // If the rule doesn't apply for some reason, return false to see whether another rule applies.
        public abstract bool update(Character character);
    }
}
