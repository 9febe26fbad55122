/*
 * Fills placeholder slots in a shop menu with copies of gold and credit purchase buttons taken
 * from GoldManager and CreditsManager, chosen at random, and shows how many subscriptions are
 * active. Each copy loses its IAPButton and only switches the game state to the matching full
 * menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ShopMenuManager : MonoBehaviour
{
    #region Переменные
    [SerializeField] private Transform[] _goldTransform;
    [SerializeField] private Transform[] _moneyTransform;
    [SerializeField] private Text _activeSubscriptionText;
    
    List<GameObject> _golds = new List<GameObject>();
    List<GameObject> _money = new List<GameObject>();
    
    #endregion Переменные

    #region Методы MonoBehaviour

    /// <summary>
    /// Needs a GoldManager and a CreditsManager in the scene; if either is missing, reading its
    /// elements throws.
    /// </summary>
    private void Awake()
    {
        int activeSubs = Scores.Instance.Subscriptions.Count(subs => subs.Buyed);
        if (activeSubs == 0)
        {
            _activeSubscriptionText.text = LanguageManager.GetWordOfCurrentLanguage("No Active Subscription Text", true, string.Empty);
        }
        else
        {
            _activeSubscriptionText.text = activeSubs + " " +LanguageManager.GetWordOfCurrentLanguage("Active Subscription Text", true, string.Empty);
        }
        
        CreditsManager creditsManager = FindObjectOfType<CreditsManager>();
        foreach (GoldElement el in FindObjectOfType<GoldManager>()._goldElements)
        {
            _golds.Add(el.IapButton.gameObject);
        }
        
        foreach (GoldElement el in creditsManager._goldElements)
        {
            _money.Add(el.IapButton.gameObject);
        }

        PasteRandom(_golds, _goldTransform, GameState.GOLD_MENU);
        PasteRandom(_money, _moneyTransform, GameState.CREDITS_MENU);
    }

    /// <summary>
    /// Each slot gets a random source, re-rolled only while it equals the previous pick, so
    /// neighbours differ but repeats further apart can happen: with 3 sources, slots may get 2, 0,
    /// 2. One source is reused for every slot; an empty list makes objects[0] throw.
    /// </summary>
    private void PasteRandom(List<GameObject> objects, Transform[] pTransforms, GameState newState)
    {
        int lastIndex = -1;
        foreach (var t in pTransforms)
        {
            int number;
            do
            {
                number = UnityEngine.Random.Range(0, objects.Count);
            } while (number == lastIndex && objects.Count > 1);
            lastIndex = number;
            GameObject prefab = Instantiate(objects[number], t.parent);
            prefab.transform.position = t.position;
            prefab.GetComponentInChildren<Button>().onClick.AddListener(() => GameControllers.Instance.GameState = newState);
            // The purchase component is removed from the copy, which then only sets the state, and
            // the slot object is destroyed once its copy sits at the same position.
            Destroy(prefab.GetComponentInChildren<IAPButton>());
            Destroy(t.gameObject);
        }
    }
    #endregion Методы MonoBehaviour
}
