using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The project's assets, made once a run as the editor would import them: plain materials, a quad
/// mesh with uvs, blank clips, the font, and the prefabs that the scenes hand to the scripts.
/// </summary>
public static class Assets {
	public static GameObject Face, Pixel, Cube, Gamepiece, Gizmo, Explode, Flutter, MenuCamera;
	public static Texture2D Font;
	public static AudioClip[] Clips;

	static bool made;

	public static void Make () {
		if (made) return;
		made = true;
		Font = LoadFont (Path.Combine (AppContext.BaseDirectory, "PixelFont.pbm"));
		Clips = new AudioClip[9];
		for (int i = 0; i < Clips.Length; i++) {
			Clips [i] = AudioClip.Create ("Blank " + i, 44100, 1, 44100, false);
		}

		Mesh quad = new Mesh ();
		quad.uv = new Vector2[] { new Vector2 (0, 0), new Vector2 (1, 0), new Vector2 (0, 1), new Vector2 (1, 1) };
		Material[] materials = {
			new Material ("Default", new Color (0.9f, 0.9f, 0.9f)),
			new Material ("Ground", new Color (0.3f, 0.3f, 0.3f)),
			new Material ("Ghost", new Color (0.5f, 0.7f, 1f, 0.3f)),
			new Material ("Hot", new Color (1f, 0.5f, 0f)),
			new Material ("Hidden", new Color (0, 0, 0, 0))
		};
		Face = MakeFace ("Face", quad, materials, FaceStatus.Hidden);
		Pixel = MakeFace ("Pixel", quad, materials, FaceStatus.Default);

		Cube = Host.Prefab ("Cube");
		Cube.AddComponent<CubeManager> ().FacePrefab = Face.GetComponent<FaceManager> ();
		Host.Register ("Cube", Cube);

		Gamepiece = Host.Prefab ("Gamepiece");
		Gamepiece.AddComponent<Gamepiece> ().RattleSound = Clips [8];
		Gamepiece.SetActive (false);

		Gizmo = Host.Prefab ("Gizmo");
		Gizmo gizmo = Gizmo.AddComponent<Gizmo> ();
		gizmo.WheelPrefab = Host.Prefab ("Wheel").AddComponent<GizmoComponent> ();
		for (int i = 0; i < 4; i++) {
			gizmo.ArrowPrefabs [i] = Host.Prefab ("Arrow " + i).AddComponent<GizmoComponent> ();
		}

		Explode = Host.Prefab ("Explode");
		Explode.AddComponent<Explode> ();
		Explode.GetComponent<Rigidbody> ().useGravity = false;
		Flutter = Host.Prefab ("Flutter");
		Flutter.AddComponent<Flutter> ();
		Flutter.GetComponent<Rigidbody> ().useGravity = false;

		MenuCamera = Host.Prefab ("Menu Camera");
		MenuCamera.AddComponent<MenuCamera> ();
	}

	static GameObject MakeFace (string name, Mesh quad, Material[] materials, FaceStatus status) {
		GameObject go = Host.Prefab (name);
		go.AddComponent<MeshFilter> ().sharedMesh = quad;
		go.AddComponent<MeshRenderer> ();
		FaceManager face = go.AddComponent<FaceManager> ();
		face.DefaultFace = materials [0];
		face.GroundFace = materials [1];
		face.GhostFace = materials [2];
		face.HotFace = materials [3];
		face.HiddenFace = materials [4];
		face.Status = status;
		return go;
	}

	/// <summary>
	/// A plain PBM, its top row the texture's top, as Unity's importer lays rows out from the
	/// bottom.
	/// </summary>
	static Texture2D LoadFont (string path) {
		string text = "";
		foreach (string line in File.ReadAllLines (path)) {
			if (!line.StartsWith ("#")) text += line + " ";
		}
		string[] words = text.Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
		int width = int.Parse (words [1]), height = int.Parse (words [2]);
		string bits = string.Join ("", words, 3, words.Length - 3);
		Texture2D texture = new Texture2D (width, height);
		for (int i = 0; i < width * height; i++) {
			texture.SetPixel (i % width, height - 1 - i / width, bits [i] == '1' ? Color.black : Color.white);
		}
		return texture;
	}

	/// <summary>
	/// The scene's LoadFont; CubeFont takes a font once a run, so later scenes of the run keep it.
	/// </summary>
	public static void AddFontLoader () {
		if (CubeFont.Pixel != null) return;
		GameObject loader = new GameObject ("Font");
		loader.SetActive (false);
		LoadFont load = loader.AddComponent<LoadFont> ();
		load.PixelFont = Font;
		load.Pixel = Pixel;
		loader.SetActive (true);
	}

	/// <summary>
	/// The scene's Source, facing the way its cubes set off.
	/// </summary>
	public static void AddSource (Vector3 position, Vector3 facing) {
		GameObject go = new GameObject ("Source");
		go.transform.position = position;
		go.transform.rotation = Quaternion.LookRotation (facing);
		go.AddComponent<Source> ().CubePrefab = Cube.GetComponent<CubeManager> ();
	}

	/// <summary>
	/// The scene's SoundLibrary, with a blank clip for each sound.
	/// </summary>
	public static void AddSoundLibrary () {
		GameObject go = new GameObject ("Sound Library");
		go.SetActive (false);
		SoundLibrary library = go.AddComponent<SoundLibrary> ();
		library.FlameSound = Clips [0];
		library.CubeBreakSound = Clips [1];
		library.FreezeSound = Clips [2];
		library.CubePopSound = Clips [3];
		library.MoveSound = Clips [4];
		library.GroundSound = Clips [5];
		library.DropSound = Clips [6];
		library.CubeTextMouseOverSound = Clips [7];
		go.SetActive (true);
	}
}
