using UnityEngine;

// The cathedral scene's manager: the organ asks it to open the finale once enough keys were played.
public class CathedralManager : MonoBehaviour
{
	public static CathedralManager instance;
	public GameObject finaleOrgan;
	public bool finaleOrganEnabled;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void EnableFinaleOrgan()
	{
		if (finaleOrganEnabled)
		{
			return;
		}
		finaleOrganEnabled = true;
		if (finaleOrgan != null)
		{
			finaleOrgan.SetActive(true);
		}
	}
}
