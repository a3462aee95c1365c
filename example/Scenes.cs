/*
 * Game builds an orthographic camera, a canvas, and a UIManager whose public fields Fill creates.
 * It then adds four dots and some text, fills a SoundManager on the same canvas, and adds BOX.Main
 * after both managers. Editor builds a camera and a LevelEditor.Main filled on its own canvas.
 * NewUI makes every UI object and starts it inactive when its name is in HiddenAtStart.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The two scenes as the engine would load them: scene 0 is the game, scene 1 the level editor.
/// A script's public fields are filled by objects of the fields' types, named after the fields.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Names are matched exactly against the GameObject name given to NewUI. Objects made
    /// elsewhere, such as AudioSource holders, are always active.
    /// </summary>
    static readonly HashSet<string> HiddenAtStart = new HashSet<string>
    {
        "InGamePanel", "MapPanel", "SuccessPanel", "HintComingSoon", "RestartButton", "ExitButton",
        "TutorialStep1", "TutorialStep2", "TutorialStep3", "TutorialSuccessText", "CollectTutorialStep1",
        "RewindTutorial", "PortalTutorial"
    };

    public static void Game()
    {
        Camera camera = NewCamera(new Vector3(10, 12, 10), Quaternion.Euler(45, 225, 0));
        camera.gameObject.AddComponent<CameraMove>();

        Transform canvas = NewUI("Canvas", null).transform;
        var ui = new GameObject("UIManager").AddComponent<BOX.UIManager>();
        Fill(ui, canvas);
        // Dot0 and Dot1 go at (150, 0) and Dot2 and Dot3 at (0, 150), all under DotHolder.
        // DotHolder must already have been created or loaded by Fill.
        for (int i = 0; i < 4; i++)
        {
            var dot = NewUI("Dot" + i, ui.DotHolder.transform).GetComponent<RectTransform>();
            dot.anchoredPosition = i < 2 ? new Vector2(150, 0) : new Vector2(0, 150);
        }
        ui.UndoButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(220, 0);
        // HintComingSoon is a plain GameObject field, so its Text is added here; it stays inactive
        // because it is in HiddenAtStart.
        ui.HintComingSoon.AddComponent<Text>().text = "coming soon";
        ui.TutorialSuccessText.text = "Well done!";
        ui.UndoCounterText.text = "0";

        // This second Fill starts again at the canvas, so its controls never go under a panel left
        // open by the UIManager fill.
        Fill(new GameObject("SoundManager").AddComponent<SoundManager>(), canvas);
        new GameObject("Main").AddComponent<BOX.Main>();
    }

    public static void Editor()
    {
        NewCamera(new Vector3(0, 0, -10), Quaternion.identity);
        var editor = new GameObject("LevelEditor").AddComponent<LevelEditor.Main>();
        Fill(editor, NewUI("Canvas", null).transform);
    }

    static Camera NewCamera(Vector3 position, Quaternion rotation)
    {
        // The MainCamera tag is what Unity's Camera.main looks up.
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.transform.position = position;
        go.transform.rotation = rotation;
        var camera = go.AddComponent<Camera>();
        camera.orthographic = true;
        return camera;
    }

    static GameObject NewUI(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        // A null parent leaves the object at the root, as for each Canvas.
        go.transform.SetParent(parent);
        go.SetActive(!HiddenAtStart.Contains(name));
        return go;
    }

    /// <summary>
    /// Each control goes under the panel of its header group: a field named *Panel starts the panel
    /// that the following fields go under, and a new header starts again at the canvas.
    /// </summary>
    static void Fill(MonoBehaviour script, Transform canvas)
    {
        Transform parent = canvas;
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // A field with a Header attribute, and the fields after it, go back under the canvas
            // even if a panel was open.
            if (field.GetCustomAttribute<HeaderAttribute>() != null)
                parent = canvas;
            string name = field.Name;
            object value = null;
            if (field.FieldType == typeof(GameObject))
            {
                // A prefab found under Resources/Prefabs is assigned as loaded, not instantiated
                // or parented, and it never becomes a panel parent.
                value = Resources.Load<GameObject>("Prefabs/" + name);
                if (value == null)
                {
                    GameObject go = NewUI(name, parent);
                    // A later *Panel field in the same group is created under the current panel,
                    // so panels nest until the next header.
                    if (name.EndsWith("Panel"))
                        parent = go.transform;
                    value = go;
                }
            }
            else if (field.FieldType == typeof(Button))
            {
                GameObject go = NewUI(name, parent);
                go.AddComponent<Image>();
                value = go.AddComponent<Button>();
            }
            else if (field.FieldType == typeof(Text))
                value = NewUI(name, parent).AddComponent<Text>();
            else if (field.FieldType == typeof(AudioSource))
                value = new GameObject(name).AddComponent<AudioSource>();
            else if (field.FieldType == typeof(Sprite))
                value = Resources.Load<Sprite>("UI/" + name);
            else if (field.FieldType == typeof(AudioClip))
                value = Resources.Load<AudioClip>("Audio/" + name);
            // A field of any other type, or a resource that failed to load, is set to null.
            field.SetValue(script, value);
        }
    }
}
