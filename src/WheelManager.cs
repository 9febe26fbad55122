/// <summary>
/// Specialises the tuning screen for wheels. On enable, it takes the default car's wheel list plus
/// the current car's owned wheels and active wheel from Scores, then runs the base setup. Choosing
/// an owned wheel makes it active and clears wheels from the cart, while an unowned wheel is added
/// to the cart; in both cases the car previews the chosen wheel.
/// </summary>
public class WheelManager : TuningManager
{
    protected override void OnEnable()
    {
        folder = "Wheels/";

        Skins = CarsAndLevelsStruct.Instance.DefaultCar.Wheels;
        AvaivableSkins = Scores.Instance.GetCurrentCarScore(string.Empty).Wheels;
        ActiveSkin = Scores.Instance.GetCurrentCarScore(string.Empty).ActiveWheel;

        base.OnEnable();
    }

    public override void ChangeSkin(SkinStruct skin)
    {
        var crs = Scores.Instance.GetCurrentCarScore(string.Empty);

        if (AvaivableSkins.Contains(skin.Name))
        {
            crs.ActiveWheel = crs.Wheels[crs.Wheels.IndexOf(skin.Name)];
            Scores.Instance.SetCurrentCarScore(crs);

            CartButtonManager.RemoveElement(BuyType.WHEELS, string.Empty, true);
        }
        else
            CartButtonManager.AddBuyElement(skin.Name, BuyType.WHEELS, skin.CostType, skin.Cost);

        ActiveSkin = crs.ActiveWheel;
        GarageManager.ApplyWheel(skin.Name);
    }

    /// <summary>
    /// Steps through owned wheels only and does nothing past either end; the step is applied by
    /// invoking that wheel's button click.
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
