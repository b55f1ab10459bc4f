/*
 * Persistent singleton holding game-wide settings (mode, profile postfix, assist type, new-game
 * flag) and a random person-name generator. Awake sets the target frame rate to 60. initAll has to
 * be called before randomFirstName, which uses the generator that initAll creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RandomNameGeneratorLibrary;

public class GameLogic : SingletonPersistMonoBehaviour<GameLogic> {
    bool isNewGame;

    public GameMode gameMode;
    public string profilePostfix;
    public AssistType assistType;

    PersonNameGenerator personGenerator;

    public GameLogic():base() {
	}

    public bool IsNewGame
    {
        set { isNewGame = value; }
        get { return isNewGame; }
    }

    protected override void Awake()
    {
        base.Awake();
        Application.targetFrameRate = 60;
    }

	public void SetResolution()
	{
		StartCoroutine(DoSetResolution());
	}
	private IEnumerator DoSetResolution()
	{
        yield return null;
	}

    public void initAll()
    {
        // Repeated calls reuse the existing generator.
        if (personGenerator == null)
            personGenerator = new PersonNameGenerator(false);

    }

    public string randomFirstName(string nameType)
    {
        // Only "m" and "f" are accepted; anything else logs an error and returns an empty string.
        if (nameType == "m")
        {
            return personGenerator.GenerateRandomMaleFirstName();
        }
        else if (nameType == "f")
        {
            return personGenerator.GenerateRandomFemaleFirstName();
        }

        Debug.LogError("error generate name for :" + nameType);
        return string.Empty;
    }
}
