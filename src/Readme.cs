/*
 * Serializable asset data: an icon, a title and sections made of heading, text and link fields.
 */
using UnityEngine;

public class Readme : ScriptableObject {
	public Texture2D icon;
	public string title;
	public Section[] sections;
	public bool loadedLayout;

	[System.Serializable]
	public class Section {
		public string heading, text, linkText, url;
	}
}
