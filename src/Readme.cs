/*
 * A ScriptableObject asset holding an icon, titles, an icon width limit, a layout flag and
 * serializable sections of heading, text and link.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Readme : ScriptableObject
{

    public Texture2D icon;
    public string title;
    public string titlesub;
    public Section[] sections;
    public bool loadedLayout;

    public float iconMaxWidth = 128f;

    [Serializable]
    public class Section
    {
        public string heading, text, linkText, url;
    }
}
