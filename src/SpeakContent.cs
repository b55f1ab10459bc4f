/*
 * The kind of speech bubble a character shows.
 */
public enum SpeakContent
{
    TurnForm,
    TurnFormAndHasQuest,
}
