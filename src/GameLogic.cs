/*
 * Persistent singleton that caps the frame rate at 60 on Awake and supplies random first names
 * from a lazily created name generator. initAll must run before randomFirstName, because the
 * generator is only built there.
 */
using System.Collections;
using RandomNameGeneratorLibrary;
using UnityEngine;

public class GameLogic : SingletonPersistMonoBehaviour<GameLogic>
{
	private bool isNewGame;
	
	public string profilePostfix;
	private RandomNameGeneratorLibrary.PersonNameGenerator personGenerator;

    public bool IsNewGame
	{
		get
		{
			return isNewGame;
		}
		set
		{
			isNewGame = value;
		}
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

    IEnumerator DoSetResolution()
    {
        // Only waits one frame; no resolution setting is changed.
        yield return null;
    }

    public void initAll()
	{
		if (personGenerator == null)
		{
			personGenerator = new PersonNameGenerator(false);
		}
	}
	
	public string randomFirstName(string nameType)
	{
		// Only m and f are recognised; any other type logs an error and returns an empty string.
		if(nameType=="m")
		{
			return personGenerator.GenerateRandomMaleFirstName();
		}
		else if(nameType=="f")
		{
			return personGenerator.GenerateRandomFemaleFirstName();
		}
		
		Debug.LogError("error generate name for :"+nameType);
		return string.Empty;
	}
}
