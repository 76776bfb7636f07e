/*
 * A car of the garage: its id, body material, where the character appears beside it, and how it
 * unlocks (by price, by days since the first launch or by finished runs). The character entering
 * its zone selects it in the garage. It wears the saved tire (car{ID}-tire) and body: the painted
 * file car{ID}.jpg when there is one, else the chosen body texture, with the chosen render effect.
 */
using System.IO;
using UnityEngine;

public class CarInfoSmash : MonoBehaviour
{
	public int ID;
	public Material BodyTexture;
	public Transform Spawn;
	public int PriceToUnlock;
	public int TimeToUnlockDay;
	public int FinishedRunUnlock;
	public Transform[] wheels;

	void Start()
	{
		RestoreTire();
		SetMainTexture();
	}

	void OnTriggerEnter(Collider check)
	{
		if (check.GetComponent<Character>())
		{
			Config.MyGarage.InterractWithCar(this);
		}
	}

	void OnTriggerExit(Collider check)
	{
		if (check.GetComponent<Character>())
		{
			Config.MyGarage.InterractWithCar(null);
		}
	}

	// The same wheel models as RCC_Customization.ChangeWheelsFromRes puts on the race car.
	public void ChangeModelTire(int tire)
	{
		Object model = Resources.Load("tire/Tire" + tire);
		foreach (Transform wheel in wheels)
		{
			foreach (Transform old in wheel)
			{
				DestroyImmediate(old.gameObject);
			}
			Instantiate(model, wheel).name = "Tire" + tire;
		}
	}

	public void SetNewTire(int tire, bool change)
	{
		PlayerPrefs.SetInt("car" + ID + "-tire", tire);
		PlayerPrefs.Save();
		if (change)
		{
			ChangeModelTire(tire);
		}
	}

	public void RestoreTire()
	{
		ChangeModelTire(Mathf.Clamp(PlayerPrefs.GetInt("car" + ID + "-tire", 0), 0, 5));
	}

	public void SetMainTexture()
	{
		string painted = Application.persistentDataPath + "/car" + ID + ".jpg";
		if (File.Exists(painted))
		{
			Texture2D texture = new Texture2D(2, 2);
			texture.LoadImage(File.ReadAllBytes(painted));
			BodyTexture.mainTexture = texture;
		}
		else
		{
			int textureIndex = Mathf.Clamp(PlayerPrefs.GetInt("car" + ID + "-texture", 0), 0, 4);
			BodyTexture.mainTexture = Config.MyGarage.allBodyTextures[ID * 5 + textureIndex];
		}
		BodyTexture.SetTexture("_Cube", Config.MyGarage.textureEffects[PlayerPrefs.GetInt("car" + ID + "-render", 0)]);
	}
}
