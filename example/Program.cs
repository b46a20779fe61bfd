// The start: does the host's part for the game's scripts. It registers the scene builders, loads the
// title scene and reads one command a line from standard input, running one frame after each.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Registered before the load below, so scene 1 has a builder when it is requested.
Scenes.Register();
SceneManager.LoadSceneAsync(1);
// A frame runs before any input is read, as one does after each later command.
EngineLoop.Step();
string line;
// Reading stops at end of input or once the game asks to quit, whichever comes first.
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
    // Runs of spaces collapse, so a blank or all-space line gives no words and is skipped.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        if (words.Length > 0)
            Command(words);
    }
    catch (Exception e)
    {
        // A failing command prints its message and the loop goes on; the frame step at the end of
        // Command is skipped for it, because the exception leaves before that line.
        Console.WriteLine("error: " + e.Message);
    }
}

static void Command(string[] words)
{
    // The first word picks a built-in command; any other first word is an object name, with the
    // second word the method to call on it and an optional third its argument, e.g. "GameControl
    // ButtonMove 3".
    switch (words[0])
    {
        case "wait":
            // Seconds are parsed with the invariant culture, so 0.5 always takes a dot, and wait
            // returns without the extra frame step below.
            EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            return;
        case "key":
            Input.keyDown = Enum.Parse<KeyCode>(words[1]);
            break;
        case "focus":
            EngineLoop.Focus(bool.Parse(words[1]));
            break;
        case "touch":
            Input.SetTouch(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
            break;
        case "tap":
            // A button that is not interactable ignores the tap without an error.
            Button button = Find(words[1]).GetComponent<Button>();
            if (button.interactable)
                button.onClick.Invoke();
            break;
        case "show":
            // Without a name every root object is printed with its subtree; with one, only that
            // object and its subtree.
            var shown = words.Length > 1 ? new[] { Find(words[1]) } : Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent is null);
            foreach (GameObject g in shown)
                Show(g, 0);
            break;
        default:
            Call(Find(words[0]), words[1], words.Length > 2 ? words[2] : null);
            break;
    }
    EngineLoop.Step();
}

// A UI event: a public method of a component on the object, with its one argument converted.
static void Call(GameObject target, string method, string argument)
{
    int count = argument is null ? 0 : 1;
    foreach (Component c in target.GetComponents<Component>())
    {
        // Components are tried in the order GetComponents gives them, and the first public method
        // with a matching name and parameter count wins, so overloads with the same count cannot
        // be told apart.
        MethodInfo m = c.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length == count);
        if (m is not null)
        {
            // The text argument is converted to the parameter's type, e.g. "3" to int 3 or "true"
            // to bool; text that does not convert throws and the loop reports it.
            object[] args = count == 0 ? null : new[] { Convert.ChangeType(argument, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
            // DoNotWrapExceptions lets the method's own exception reach the loop, so its message
            // is printed rather than a reflection wrapper's.
            m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
            return;
        }
    }
    throw new ArgumentException($"no method {method} with {count} argument(s) on {target.name}");
}

static GameObject Find(string name)
{
    // A name such as #1234 matches an instance ID as Show prints it; any other name goes through
    // GameObject.Find.
    GameObject found = name.StartsWith('#')
        ? Object.FindObjectsOfType<GameObject>().FirstOrDefault(g => "#" + g.GetInstanceID() == name)
        : GameObject.Find(name);
    return found ?? throw new ArgumentException("no active object " + name);
}

static void Show(GameObject g, int depth)
{
    // An inactive object is skipped along with its whole subtree.
    if (!g.activeInHierarchy)
        return;
    string s = new string(' ', depth * 2) + "#" + g.GetInstanceID() + " " + g.name;
    if (g.GetComponent<Text>() is Text text)
        s += " \"" + text.text + "\"";
    if (g.GetComponent<Image>() is Image image && image.sprite is not null)
        s += " sprite " + image.sprite.name;
    if (g.transform.localScale.x != 1f || g.transform.localScale.y != 1f)
        s += $" scale {g.transform.localScale.x:0.##},{g.transform.localScale.y:0.##}";
    // Board cells show their grid coordinates from GameSetup instead of a local position.
    if (g.GetComponent<GameSetup>() is GameSetup cell)
        s += $" at {cell.transX},{cell.transY}";
    else if (g.transform.localPosition.x != 0f || g.transform.localPosition.y != 0f)
        s += $" position {g.transform.localPosition.x:0.##},{g.transform.localPosition.y:0.##}";
    if (g.GetComponent<Button>() is Button button && !button.interactable)
        s += " not interactable";
    foreach (AudioSource a in g.GetComponents<AudioSource>())
        s += $" audio {a.clip?.name ?? "none"} {a.state}";
    Console.WriteLine(s);
    // Children follow one level deeper, each indented two more spaces.
    for (int i = 0; i < g.transform.childCount; i++)
        Show(g.transform.GetChild(i).gameObject, depth + 1);
}
