// Stand-in for the Unity engine: UnityEngine.UI components (nothing is drawn; Host.Click and Host.Pointer* stand for touches).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Graphic : Behaviour
{
    public RectTransform rectTransform => transform as RectTransform;
}

public class Text : Graphic
{
    public string text = "";
}

public class Image : Graphic
{
    public Sprite sprite;
}

public class Selectable : Behaviour
{
    public bool interactable = true;
}

public class Button : Selectable, IPointerClickHandler
{
    public UnityEvent onClick { get; set; } = new UnityEvent();

    public void OnPointerClick(PointerEventData eventData)
    {
        if (interactable && isActiveAndEnabled)
            onClick.Invoke();
    }
}

public class Toggle : Selectable, IPointerClickHandler
{
    private bool m_IsOn;
    private ToggleGroup m_Group;

    public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();

    public ToggleGroup group
    {
        get => m_Group;
        set
        {
            m_Group?.toggles.Remove(this);
            m_Group = value;
            if (value != null && !value.toggles.Contains(this))
                value.toggles.Add(this);
        }
    }

    // A change fires onValueChanged; turning on inside a group first turns the others off.
    public bool isOn
    {
        get => m_IsOn;
        set
        {
            if (m_IsOn == value)
                return;
            m_IsOn = value;
            if (value && m_Group != null)
                m_Group.NotifyToggleOn(this);
            onValueChanged.Invoke(value);
        }
    }

    // On, or off again when not in a group.
    public void OnPointerClick(PointerEventData eventData)
    {
        if (interactable && isActiveAndEnabled)
            isOn = m_Group == null ? !m_IsOn : true;
    }
}

public class ToggleGroup : Behaviour
{
    // Copied on clone with references remapped, so a cloned group knows its cloned toggles.
    internal List<Toggle> toggles = new();

    public void NotifyToggleOn(Toggle toggle)
    {
        foreach (var t in toggles.ToArray())
        {
            if (t != toggle)
                t.isOn = false;
        }
    }
}

public class GridLayoutGroup : Behaviour
{
}

public class ScrollRect : Behaviour
{
    public float verticalNormalizedPosition;
}
