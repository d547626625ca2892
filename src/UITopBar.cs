/*
 * Singleton top bar panel that is hidden in Awake and brought in by Show. InitJackpot waits a
 * frame, shows the bar, then enables the Slots game.
 */
using System.Collections;
using UnityEngine;

public class UITopBar : MonoBehaviour
{
    public static UITopBar Instance { get; private set; }

    public SpriteText CashplayCoins;
    public Transform CashplayIcon;
    public SpriteText JackpotText;
    public SpriteText PrizePoints;
    public Transform PrizePointsIcon;

    private bool _jackpotShown;

    private UIBistateInteractivePanel _infoPanel;

    [SerializeField]
    private Transform _jackpot;

    [SerializeField]
    private Transform _superJackpot;

    [SerializeField]
    private Transform _pick3;

    private bool _rulesShown;

    private ParticleSystem _jackpotLights;


    private void Awake()
    {
        Instance = this;
        _infoPanel = GetComponent<UIBistateInteractivePanel>();
        // Stays hidden until Show, InitDisplay or InitJackpot runs.
        Hide();
    }

    public void Hide()
    {
        _infoPanel.Dismiss();
    }

    public void Show()
    {
        _infoPanel.BringIn();
    }


    public void InitDisplay()
    {
        Debug.Log("INIT UI BAR");
        Show();
    }

    public void UpdateDisplay()
    {
    }

    public void ToggleJackpot(bool on)
    {
    }

    public void TogglePick3(bool on)
    {
        // Affects the renderers of the direct children of _pick3 only.
        foreach (Transform trans in _pick3)
        {
            trans.renderer.enabled = on;
        }
        if (!on) return;
    }

    public IEnumerator InitJackpot()
    {
        // The one-frame wait lets other objects finish their setup before Slots is enabled.
        yield return null;
        Show();

        // Find returns null when no game is named Slots.
        Game.Instance.ReactingGames.Find(g => g.name == "Slots").EnableGame();
    }

    private void UpdateJackpot(string level)
    {
    }

   
}
