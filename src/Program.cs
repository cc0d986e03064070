// The start: the first scene's part and nothing more - the root objects that the game's code finds by name and
// MGameSys on a GameObject - then the engine stand-in's frame loop, driven by host lines on standard input.
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Start();
		Host.Run(System.Console.In);
	}

	// The first scene, as the code looks it up: UIRoot/Camera/Anchor, Chat Root/Camera/Anchor, Camera, Plane/TouchPlane.
	public static MGameSys Start()
	{
		GameObject aUIRoot = new GameObject("UIRoot");
		aUIRoot.AddComponent<UIRoot>();
		GameObject aUICamera = Child(aUIRoot, "Camera");
		aUICamera.AddComponent<Camera>();
		aUICamera.AddComponent<UICamera>();
		Child(aUICamera, "Anchor");

		GameObject aChatRoot = new GameObject("Chat Root");
		aChatRoot.AddComponent<UIRoot>();
		GameObject aChatCamera = Child(aChatRoot, "Camera");
		aChatCamera.AddComponent<Camera>();
		Child(aChatCamera, "Anchor");

		GameObject aCamera = new GameObject("Camera");
		aCamera.tag = "MainCamera";
		aCamera.AddComponent<Camera>();

		GameObject aTouchPlane = Child(new GameObject("Plane"), "TouchPlane");
		aTouchPlane.tag = "Plane";
		aTouchPlane.AddComponent<BoxCollider>();

		return new GameObject("MGameSys").AddComponent<MGameSys>();
	}

	static GameObject Child(GameObject iParent, string iName)
	{
		GameObject aChild = new GameObject(iName);
		aChild.transform.parent = iParent.transform;
		return aChild;
	}
}
