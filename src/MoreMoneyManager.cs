/*
 * Plays a money panel's animation on every game state change through GameControllers.PlayAnim. Its
 * buttons set GameState to subscriptions, gold, credits or boxes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreMoneyManager : MonoBehaviour
{
    private Animator _animator;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        GameControllers.GameStateChanged += OnGameStateChanged;
    }

    private void Start()
    {
        // Runs once with last state NONE so the panel matches the current state even if no change
        // event has fired yet.
        OnGameStateChanged(GameControllers.Instance.GameState, GameState.NONE);
    }

    private void OnGameStateChanged(GameState newState, GameState lastState)
    {
        StartCoroutine(GameControllers.PlayAnim(newState, lastState, _animator));
    }

    public void ToSubscriptions()
    {
        GameControllers.Instance.GameState = GameState.SUBSCRIPTIONS;
    }

    public void ToGold()
    {
        GameControllers.Instance.GameState = GameState.GOLD_MENU;
    }

    public void ToCredits()
    {
        GameControllers.Instance.GameState = GameState.CREDITS_MENU;
    }

    public void ToBoxes()
    {
        GameControllers.Instance.GameState = GameState.BOXES;
    }

    private void OnDestroy()
    {
        // Removes the Awake subscription so the static event stops calling into this destroyed
        // object.
        GameControllers.GameStateChanged -= OnGameStateChanged;
    }
}
