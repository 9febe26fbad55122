/*
 * Tracks three subscription products in Scores: it seeds their entries, validates store receipts
 * to set each one's bought state and date range, and pays gold for every whole day passed since
 * its last award. Start sets the static instance, runs one award pass and then checks receipts,
 * after which Unity calls Update each frame to keep paying out. Award notifications are scheduled
 * when a subscription is confirmed and closed when an award pass finds it expired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class SubscriptionsController : MonoBehaviour
{
    public static SubscriptionsController Instance;

    /// <summary>
    /// Gold paid per elapsed day, and also the day count given to the 30-day plan.
    /// </summary>
    private int _dayAwardValue = 30;

    string[] array  = { "subs_30day", "subs_365day", "subs_forever" };

    /// <summary>
    /// Seeds one unbought entry per product name only when Scores exists and has no entries yet, so
    /// saved state is kept.
    /// </summary>
    private void Awake()
    {
        if (Scores.Instance == null
            || Scores.Instance.Subscriptions.Count != 0)
        {
            return;
        }
        
        Scores.Instance.Subscriptions = new List<Subscription>();
        foreach (string n in array)
        {
            Scores.Instance.Subscriptions.Add(
                new Subscription
                {
                    Name = n,
                    Buyed = false,
                    StartDate = DateTime.MinValue,
                    EndDate = DateTime.MinValue,
                });
        }
    }
    private void Start()
    {
        Instance = this;

        Update();

        CheckSubs();

    }

    public void CheckSubs()
    {

        var _Store = IAPButton.IAPButtonStoreManager.Instance.StoreController;

        IEnumerable<Product> products = _Store.products.all;
        foreach (Product p in products)
        {
            if (p != null && p.hasReceipt)
            {
                // Store ids may carry a new_ prefix, which is stripped before matching; -1 days
                // means no end date.
                switch (p.definition.id.Replace("new_", string.Empty))
                {
                    case "subs_30day":
                        CheckIfSubscriptionIsActive(p, _dayAwardValue);
                        break;

                    case "subs_365day":
                        CheckIfSubscriptionIsActive(p, 365);
                        break;
                    case "subs_forever":
                        CheckIfSubscriptionIsActive(p, -1);
                        break;
                }
            }
        }

    }
    private void Update()
    {
        int index = -1;
        // Iterates over a copy because entries are replaced by index inside the loop.
        foreach (Subscription s in new List<Subscription>(Scores.Instance.Subscriptions))
        {
            index++;

            if (!s.Buyed)
            {
                continue;
            }

            // Time since the last award, capped at the end date. For example, with the last award
            // 3 days 5 hours ago and the plan still active, Days is 3, the award date moves
            // forward 3 days and 90 gold is added, leaving the 5 hours for later.
            TimeSpan span =
                (DateTime.Now > s.EndDate ? s.EndDate : DateTime.Now) - s.LastAwardDate;

            if (span.Days <= 0) { continue; }
            int value = span.Days;
            Subscription newS = s;
            newS.LastAwardDate = newS.LastAwardDate.AddDays(value);
            // An expired entry is stored as unbought.
            if (newS.EndDate <= DateTime.Now)
            {
                switch (newS.Name.Replace("new_", string.Empty))
                {
                    case "subs_30day":
                        NotificationsController.CloseNotification(NotificationType.SUBS_30_AWARD_AVAILABLE);
                        break;

                    case "subs_365day":
                        NotificationsController.CloseNotification(NotificationType.SUBS_365_AWARD_AVAILABLE);
                        break;
                    case "subs_forever":
                        NotificationsController.CloseNotification(NotificationType.SUBS_FOREVER_AWARD_AVAILABLE);
                        break;
                }
                newS.Buyed = false;
            }
            Scores.Instance.Subscriptions[index] = newS;
            // Gold uses the per-day value for every plan, not the plan length.
            Scores.SetvalueByType(ValueType.GOLD, value * _dayAwardValue);
        }
    }
    private bool CheckIfSubscriptionIsActive(
        Product product, int days)
    {
        var validator =
            new CrossPlatformValidator(
                GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {
            // Validate throws IAPSecurityException on an invalid receipt, which is caught below;
            // only the first Google Play receipt decides the result, and other receipts fall
            // through to false.
            IPurchaseReceipt[] result = validator.Validate(product.receipt);
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);

                if (productReceipt is GooglePlayReceipt googleReceipt)
                {
                    Debug.Log("purchaseDate" + googleReceipt.purchaseDate);

                    return CheckSubs(
                        product.definition.id,
                        googleReceipt.purchaseDate,
                        days == -1 ? DateTime.MaxValue : googleReceipt.purchaseDate.AddDays(days));
                }
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Not valid");
        }

        return false;
    }

    /// <summary>
    /// Updates the entry whose name equals productId exactly and returns whether it is still
    /// active; with no matching entry nothing changes, but the result is still returned.
    /// </summary>
    private static bool CheckSubs(string productId, DateTime startDate, DateTime endDate)
    {
        bool bought = endDate >= DateTime.Now;
        Debug.Log($"{productId}  startDate {startDate} endDate {endDate} buyed {bought}");

        int index = -1;
        foreach (Subscription s in Scores.Instance.Subscriptions)
        {
            index++;
            if (s.Name != productId)
            {
                continue;
            }

            if (bought)
            {
                // Schedules the award notification one day after the last award: with endDate 10
                // days past LastAwardDate, days is 9, and endDate minus 9 days is LastAwardDate
                // plus one day.
                int days = (endDate - s.LastAwardDate).Days - 1;
                switch (productId.Replace("new_", string.Empty))
                {
                    case "subs_30day":
                        NotificationsController.SheduleNotification(NotificationType.SUBS_30_AWARD_AVAILABLE, endDate.AddDays(-days));
                        break;

                    case "subs_365day":
                        NotificationsController.SheduleNotification(NotificationType.SUBS_365_AWARD_AVAILABLE, endDate.AddDays(-days));
                        break;
                    case "subs_forever":
                        NotificationsController.SheduleNotification(NotificationType.SUBS_FOREVER_AWARD_AVAILABLE, endDate.AddDays(-days));
                        break;
                }
            }

            Subscription newSubscription = s;
            newSubscription.StartDate = startDate;
            newSubscription.EndDate = endDate;

            // On first activation the award clock starts now, so earlier days are not paid.
            if (!newSubscription.Buyed && bought)
            {
                newSubscription.LastAwardDate = DateTime.Now;
            }

            newSubscription.Buyed = bought;
            Scores.Instance.Subscriptions[index] = newSubscription;
            break;
        }

        return bought;
    }
}
