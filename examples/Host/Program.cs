// The host: does Unity's part. It loads scene 0, then runs frames of 0.02 s while it reads typed
// commands from standard input, one a line (see the README for the table).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Cinemachine;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    public const float k_Frame = 0.02f;

    public static void Main()
    {
        Start();
        string _line;
        while (!Engine.QuitRequested && (_line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + _line);
            try
            {
                Run(_line);
            }
            catch (Exception _e)
            {
                Console.WriteLine(_e.GetType().Name + ": " + _e.Message);
            }
        }
    }

    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene(0);
    }

    public static void Run(string _line)
    {
        string[] _words = _line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (_words.Length == 0)
        {
            return;
        }
        string _arg = _words.Length > 1 ? _words[1] : "";
        switch (_words[0])
        {
            case "press":
                GameObject _pressed = FindActive(_arg);
                Button _button = _pressed?.GetComponent<Button>();
                if (_pressed != null && _button == null)
                {
                    Console.WriteLine(_arg + " is not a button");
                }
                else if (_button != null && _button.interactable)
                {
                    _button.onClick.Invoke();
                }
                else if (_button != null)
                {
                    Console.WriteLine(_arg + " is not interactable");
                }
                break;
            case "set":
                GameObject _control = FindActive(_arg);
                string _value = _words.Length > 2 ? _words[2] : "";
                if (_control?.GetComponent<Slider>() is Slider _slider)
                {
                    _slider.value = float.Parse(_value, CultureInfo.InvariantCulture);
                }
                else if (_control?.GetComponent<Toggle>() is Toggle _toggle)
                {
                    _toggle.isOn = bool.Parse(_value);
                }
                break;
            case "key":
                Engine.PressKey(Enum.Parse<KeyCode>(_arg, true));
                break;
            case "click":
                Input.mousePosition = new Vector3(float.Parse(_arg, CultureInfo.InvariantCulture), float.Parse(_words[2], CultureInfo.InvariantCulture), 0);
                Engine.RunFrame(k_Frame);
                Engine.ClickMouse();
                break;
            case "scroll":
                Engine.Scroll(float.Parse(_arg, CultureInfo.InvariantCulture));
                break;
            case "point":
                Point(_arg);
                break;
            case "wait":
                int _frames = (int)Math.Round(double.Parse(_arg, CultureInfo.InvariantCulture) / k_Frame);
                for (int i = 1; i < _frames && !Engine.QuitRequested; i++)
                {
                    Engine.RunFrame(k_Frame);
                }
                break;
            case "show":
                Console.Write(Show());
                return;
            default:
                Console.WriteLine("unknown command: " + _words[0]);
                return;
        }
        Engine.RunFrame(k_Frame);
    }

    /// <summary>The active object of that name; else says why not.</summary>
    private static GameObject FindActive(string _name)
    {
        GameObject[] _named = Engine.LiveObjects().Where(_go => _go.name == _name).ToArray();
        GameObject _found = _named.FirstOrDefault(_go => _go.activeInHierarchy);
        if (_found == null)
        {
            Console.WriteLine(_named.Length == 0 ? "there is no " + _name : _name + " is not active");
        }
        return _found;
    }

    private static void Point(string _name)
    {
        PointerEventData _data = new PointerEventData();
        if (_name == "none")
        {
            GameObject _left = Engine.PointerOver;
            Engine.PointerOver = null;
            foreach (IPointerExitHandler _handler in _left != null ? _left.GetComponents<IPointerExitHandler>() : new IPointerExitHandler[0])
            {
                _handler.OnPointerExit(_data);
            }
            return;
        }
        GameObject _target = FindActive(_name);
        if (_target != null)
        {
            Engine.PointerOver = _target;
            foreach (IPointerEnterHandler _handler in _target.GetComponents<IPointerEnterHandler>())
            {
                _handler.OnPointerEnter(_data);
            }
        }
    }

    #region Show
    public static string Show()
    {
        StringBuilder _out = new StringBuilder();
        _out.AppendLine("scene " + Engine.ActiveScene + (Time.timeScale == 0 ? " (paused)" : ""));
        if (Engine.ActiveScene == 1)
        {
            ShowWorld(_out);
        }
        _out.AppendLine("interface:");
        foreach (GameObject _go in Engine.LiveObjects())
        {
            if (_go.activeInHierarchy && _go.transform is RectTransform && _go.transform.parent == null)
            {
                ShowUi(_out, _go, 1);
            }
        }
        return _out.ToString();
    }

    private static void ShowWorld(StringBuilder _out)
    {
        GridData[,] _grid = GridManager.Instance.theGrid;
        StringBuilder _buildings = new StringBuilder();
        _out.AppendLine("grid (z up, x right; G generator, C belt, P splitter, V converter, S storage; ^ > v < facing):");
        for (int z = _grid.GetLength(1) - 1; z >= 0; z--)
        {
            _out.Append(z + " ");
            for (int x = 0; x < _grid.GetLength(0); x++)
            {
                Building _building = _grid[x, z].buildingobject ? _grid[x, z].buildingobject.GetComponent<Building>() : null;
                _out.Append(_building == null ? " ." : " " + Letter(_building) + Facing(_building.FacingdDiretion));
                if (_building != null)
                {
                    _buildings.AppendLine("  (" + x + "," + z + ") " + Describe(_building));
                }
            }
            _out.AppendLine();
        }
        _out.AppendLine("   " + string.Concat(Enumerable.Range(0, _grid.GetLength(0)).Select(x => x + "  ")));
        _out.AppendLine("buildings:").Append(_buildings);
        foreach (Building _held in Engine.LiveObjects().Select(_go => _go.GetComponent<Building>()).Where(_b => _b != null && _b.GridData == null))
        {
            _out.AppendLine("held: " + _held.BuildingType + " over " + Cell(_held.transform.position));
        }
        GameObject _box = Engine.LiveObjects().First(_go => _go.name == "SelectionBox");
        _out.AppendLine("selection box: " + (_box.activeSelf ? "at " + Cell(_box.transform.position) : "hidden"));
        foreach (RobotAi _drone in Engine.LiveObjects().Select(_go => _go.GetComponent<RobotAi>()).Where(_d => _d != null))
        {
            _out.AppendLine("drone of the " + _drone.myStorage.TypeStorage + " storage at " + Cell(_drone.transform.position));
        }
        Light[] _lights = Engine.LiveObjects().Where(_go => _go.activeInHierarchy).Select(_go => _go.GetComponent<Light>()).Where(_l => _l != null).ToArray();
        _out.AppendLine("lights on: " + (_lights.Length == 0 ? "none" : string.Join(", ", _lights.Select(_l => _l.name))));
        CinemachineVirtualCamera _vcam = UnityEngine.Object.FindObjectOfType<CinemachineVirtualCamera>();
        _out.AppendLine(string.Format(CultureInfo.InvariantCulture, "camera: field of view {0:0.#}, turn {1:0.#}", _vcam.m_Lens.FieldOfView,
            _vcam.GetCinemachineComponent<CinemachineOrbitalTransposer>().m_XAxis.Value));
        _out.AppendLine("power: " + (DataManager.Instance.PowerOff ? "off" : "on") + ", money: " + EconomyManager.instance.m_Money);
    }

    private static string Cell(Vector3 _position)
    {
        Vector3Int _cell = Vector3Int.RoundToInt(_position);
        return "(" + _cell.x + "," + _cell.z + ")";
    }

    private static char Letter(Building _building)
    {
        return _building is GeneratorScript ? 'G' : _building is ConveyerBelt ? 'C' : _building is Spliter ? 'P' : _building is Converter ? 'V' : 'S';
    }

    private static char Facing(Vector3 _direction)
    {
        return _direction == Vector3.forward ? '^' : _direction == Vector3.right ? '>' : _direction == Vector3.back ? 'v' : '<';
    }

    private static string Describe(Building _building)
    {
        string _text = _building.BuildingType.ToString();
        switch (_building)
        {
            case ConveyerBelt _belt:
                _text += ": " + _belt.Item.Count + " items " + Items(_belt.Item.Select(_item => _item.GetComponent<Item>().myitemType)) + (_belt.End ? ", at the end" : "");
                break;
            case Converter _converter:
                _text += ": holds " + Items(Enum.GetValues(typeof(ItemTypes)).Cast<ItemTypes>().SelectMany(_type => Enumerable.Repeat(_type, _converter.ArrayOfSortedItems[(int)_type])));
                break;
            case Storage _storage:
                int _shown = _storage.GetComponentsInChildren<Item>().Length;
                _text += " of " + _storage.TypeStorage + ": " + _storage.AmountInStorage + " of " + _storage.MaxStorage + ", " + _shown + " hold points shown";
                break;
        }
        return _text;
    }

    private static string Items(System.Collections.Generic.IEnumerable<ItemTypes> _types)
    {
        return "[" + string.Join(", ", _types.GroupBy(_type => _type).Select(_group => _group.Count() + " " + _group.Key)) + "]";
    }

    private static void ShowUi(StringBuilder _out, GameObject _go, int _depth)
    {
        string _state = "panel";
        if (_go.GetComponent<TMP_Text>() is TMP_Text _text)
        {
            _state = _text.enabled ? "text \"" + _text.text.Replace("\n", "\\n") + "\"" + (_text.color.ToString() != "white" ? " " + _text.color : "") : "text hidden";
        }
        else if (_go.GetComponent<Slider>() is Slider _slider)
        {
            _state = "slider " + _slider.value.ToString(CultureInfo.InvariantCulture);
        }
        else if (_go.GetComponent<Toggle>() is Toggle _toggle)
        {
            _state = "toggle " + (_toggle.isOn ? "on" : "off");
        }
        else if (_go.GetComponent<Button>() is Button _button)
        {
            _state = "button" + (_button.interactable ? "" : " (not interactable)");
        }
        if (_go.GetComponent<Animator>() is Animator _animator)
        {
            _state += ", animator" + string.Concat(_animator.Bools.Select(_b => " " + _b.Key + "=" + _b.Value)) + (_animator.LastTrigger != null ? " last trigger " + _animator.LastTrigger : "");
        }
        _out.AppendLine(new string(' ', 2 * _depth) + _go.name + ": " + _state);
        foreach (Transform _child in _go.transform)
        {
            if (_child.gameObject.activeSelf)
            {
                ShowUi(_out, _child.gameObject, _depth + 1);
            }
        }
    }
    #endregion
}
