using System.Linq;

/// <summary>
/// Skin tab of the tuning panel. Owned skins are equipped, and unowned ones are added to the
/// cart.
/// </summary>
public class SkinManager : TuningManager
{
    protected override void OnEnable()
    {
        folder = "Skins/" + Scores.Instance.CurrentCar + "/";

        // The list of skins comes from the current car, less the skins with no name, and
        // ownership and the active skin come from the current car's score.
        Skins = Scores.Instance.GetCurrentCar(string.Empty).Skins.Where(skin => skin.Name != null).ToList();
        AvaivableSkins = Scores.Instance.GetCurrentCarScore(string.Empty).Skins;
        ActiveSkin = Scores.Instance.GetCurrentCarScore(string.Empty).ActiveSkin;

        base.OnEnable();
    }

    public override void ChangeSkin(SkinStruct skin)
    {
        var crs = Scores.Instance.GetCurrentCarScore(string.Empty);

        // An owned skin is equipped and saved, and every skin in the cart is removed, so that
        // buying the cart does not put another skin on. An unowned one is only previewed on the
        // car and added to the cart.
        if (AvaivableSkins.Contains(skin.Name))
        {
            crs.ActiveSkin = skin.Name;
            Scores.Instance.SetCurrentCarScore(crs);

            while (CartButtonManager.Elements.Any(element => element.BuyType == BuyType.SKIN))
                CartButtonManager.RemoveElement(BuyType.SKIN, string.Empty, true);
        }
        else
            CartButtonManager.AddBuyElement(skin.Name, BuyType.SKIN, skin.CostType, skin.Cost);

        ActiveSkin = crs.ActiveSkin;
        GarageManager.ApplySkin(skin.Name);
    }

    /// <summary>
    /// Steps through owned skins only. At either end of the list it does nothing.
    /// </summary>
    public override void ChangeSkin(int direction)
    {
        var id = AvaivableSkins.IndexOf(ActiveSkin);
        if (id + direction < 0 || id + direction >= AvaivableSkins.Count)
            return;

        id += direction;
        ActiveSkin = AvaivableSkins[id];
        SkinButtons[ActiveSkin].onClick.Invoke();
    }
}
