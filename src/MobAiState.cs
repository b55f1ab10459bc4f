/*
 * The state of a mob's AI. Invalid comes first, so an unset state reads as Invalid.
 */
public enum MobAiState
{
    Invalid,
    Sleeping,
    Wandering,
    Hunting,
    Passive,
    Attracting,
    Convoy,
    Guardian,
    Pet,
    TowerDefense,
}
