/*
 * Turns drags on a button into reel aiming and swipes for the slots game. Drags made while idle
 * aim the reels and store the last horizontal delta. On release, a fast enough final delta sets
 * Direction and starts a spin; otherwise the reels recentre.
 */
using UnityEngine;

public class SwipeSheet : MonoBehaviour 
{
    [SerializeField]
    private SlotsGame _game;

    private float _speed;

    private void Awake()
    {
        GetComponent<UIButton>().AddInputDelegate(SwipeDelegate);
    }

    void SwipeDelegate(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.DRAG:
                if (_game.State == SlotsGame.GameState.IDLE)
                {
                    // Only the latest drag delta counts, negated.
                    _speed = ptr.inputDelta.x*-1;
                    _game.AimReels(ptr.inputDelta);
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                if (_game.State == SlotsGame.GameState.IDLE)
                {
                    Swipe(_speed);
                }
                break;
        }
    }

    private void Swipe(float speed)
    {
        // For example, a final delta of -8 gives speed 8 and Direction 1, while a speed of 3 only
        // recentres the reels.
        if(speed > 5 || speed < -5)
        {
            _game.Direction = speed > 0 ? 1 : -1;
            _game.Interact();
            SwipeReminder.Instance.HideReminder();
        }
        else
        {
            _game.CenterReels();
        }
    }
}
