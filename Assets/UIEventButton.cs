using CalsaLio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button whose click raises its game event with itself as the sender, while it is active.
/// </summary>
[RequireComponent(typeof(Button))]
public class UIEventButton : GCObject
{
    public GameEvents gameEvent;

    public bool IsActive { get; set; }

    protected override void Awake()
    {
        base.Awake();
        IsActive = true;
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (IsActive)
        {
            RaiseEvent<GameEvents, UIEventButton>(gameEvent, this);
        }
    }
}
