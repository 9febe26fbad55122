/*
 * A base class and three serializable variants of a temporary behaviour applied to a
 * SantaController. OnEnable resets a variant's state, UpdateTrick runs each step against a target,
 * CheckOnStop reports when the trick is done, and OnDisable restores anything the trick changed.
 */
using System;
using UnityEngine;

public class TrickMode
{
    /// <summary>
    /// Must be assigned before UpdateTrick runs, since every UpdateTrick override reads it.
    /// </summary>
    public SantaController SantaController;

    public virtual void OnEnable()
    {
    }

    public virtual void OnDisable()
    {
    }

    public virtual void UpdateTrick(Transform target)
    {
    }

    public virtual bool CheckOnStop()
    {
        return false;
    }
}

[Serializable]
public class SpeedUpTrick : TrickMode
{
    public float NeedTime;
    public float SpeedMultiplier = 2f;
    private float _currentTime;

    public override void OnEnable()
    {
        _currentTime = 0f;
    }

    public override void UpdateTrick(Transform target)
    {
        _currentTime += Time.deltaTime;
        // Speed tracks the car's current speed on every step, so 30 becomes 60 with the default
        // multiplier; it is not restored on disable.
        SantaController.speed = StatisticsVariable.Instance.CurrentSpeed * SpeedMultiplier;
    }

    public override bool CheckOnStop()
    {
        return _currentTime > NeedTime;
    }
}

[Serializable]
public class TeleportTrick : TrickMode
{
    public override void UpdateTrick(Transform target)
    {
        // A target with zero velocity normalizes to the zero vector, which leaves santa 30 units
        // straight above it.
        SantaController.transform.position = target.transform.position +
                                             target.GetComponent<Rigidbody>().velocity.normalized *
                                             50; //Teleport santa near with target
        SantaController.transform.position +=
            new Vector3(0, 30, 0); //Set teleported santa above ground level 
    }

    public override bool CheckOnStop()
    {
        return true;
    }
}

[Serializable]
public class MegaAttackTrick : TrickMode
{
    public float NeedTime;
    public float AttackMultiplier = 2f;
    private float _startAttackSpeed;
    private float _currentTime;

    public override void OnEnable()
    {
        _currentTime = 0f;
        // Saves the surprise time so that OnDisable can restore it; with a saved value of 4 and
        // the default multiplier, UpdateTrick sets it to 2.
        _startAttackSpeed = SantaController.NeedSurpriseTime;
    }

    public override void OnDisable()
    {
        SantaController.NeedSurpriseTime = _startAttackSpeed;
    }

    public override void UpdateTrick(Transform target)
    {
        _currentTime += Time.deltaTime;
        SantaController.NeedSurpriseTime = _startAttackSpeed / AttackMultiplier;
    }

    public override bool CheckOnStop()
    {
        return _currentTime > NeedTime;
    }
}
