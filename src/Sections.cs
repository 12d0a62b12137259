using UnityEngine;

public class Sections : MonoBehaviour
{
	public static Sections instance;
	public static bool changed;
	public static string SerializedObjects;

	void Awake()
	{
		instance = this;
	}

	public void loadData()
	{
	}
}
