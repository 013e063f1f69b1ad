using UnityEngine;

/// <summary>
/// Confuses the chosen cap for the rounded amount; for example 2.5 becomes 2 under
/// Mathf.RoundToInt. The setup counts as ball mode when the first trigger is OnBallHitPlayer and
/// radius is 1. In ball mode, each time the owner hits the ball, capHit is cleared and a confusion
/// effect is attached to the ball when none is held. The first player the ball then hits is
/// confused, and EndConfuseBall sets capHit, so later hits do nothing until the owner hits the ball
/// again. The end of a turn or match also ends the ball effect. In any other setup, capHit is reset
/// at each end of turn.
/// </summary>
public class AbilityConfuse : AbilityBase
{
    private FXSettings confuseBall;
    /// <summary>
    /// While this is true, DoAction does nothing.
    /// </summary>
    private bool capHit;

    public AbilityConfuse()
    {
    }

    protected override void SubscribeEvents()
    {
        base.SubscribeEvents();

        // Only the first trigger of the list decides the mode, so the same test must be repeated
        // in UnsubscribeEvents.
        if (listTriggers[0].Equals(Structs.AbilityTrigger.OnBallHitPlayer) && radius == 1)
        {
            capController.capEvents.OnHitBall += ActivateBallEffect;
        }
        else
        {
            capHit = false;
            EventsManager.OnEndTurn += ResetBall;
        }
    }

    protected override void UnsubscribeEvents()
    {
        base.UnsubscribeEvents();

        if (listTriggers[0].Equals(Structs.AbilityTrigger.OnBallHitPlayer) && radius == 1)
        {
            capController.capEvents.OnHitBall -= ActivateBallEffect;
        }
        else
        {
            EventsManager.OnEndTurn -= ResetBall;
        }

        // The effect is moved back under the FX manager before the delayed stop, so it no longer
        // follows the ball.
        if (confuseBall != null)
        {
            confuseBall.transform.parent = GameManager.instance.fxManager.transform;
            GameManager.instance.fxManager.StopDelayed(confuseBall, 1f);
        }
    }

    protected override void DoAction(CapController cap)
    {
        FenvotiaUtils.Log("CONFUSEEEEE");

        if (!capHit)
        {
            base.DoAction(cap);
            // Effects play only when radius is 1: a burst on the owner outside ball mode, or
            // ending the ball effect in ball mode, and a confusion hit on the target in both
            // cases.
            if (radius == 1)
            {
                if (!listTriggers[0].Equals(Structs.AbilityTrigger.OnBallHitPlayer))
                {
                    GameManager.instance.fxManager.PlayOneShot(FX_TYPE.FX_ABILITY_BATTLECRY, capController.transform.position);
                }
                else
                {
                    EndConfuseBall();
                }
                
                GameManager.instance.fxManager.PlayOneShot(FX_TYPE.FX_HIT_CONFUSION, cap.transform.position);
            }

            cap.elements.character.characterAlteredState.AddAlteredState(Structs.AlteredStates.Confused, Mathf.RoundToInt(amount));
        }
    }

    private void ActivateBallEffect()
    {
        capHit = false;
        if (confuseBall == null && radius == 1)
        {
            confuseBall = GameManager.instance.fxManager.Play(FX_TYPE.FX_ABILITY_CONFUSION_BALL, GameManager.instance.gameDirector.gameScene.ball.geoBall.position);
            confuseBall.transform.parent = GameManager.instance.gameDirector.gameScene.ball.transform;
            // Parented at the ball's local origin so the effect follows it. The end-of-turn and
            // end-of-match handlers are added only when the effect is created and are removed in
            // EndConfuseBall.
            confuseBall.transform.localPosition = Vector3.zero;
            EventsManager.OnEndTurn += EndConfuseBall;
            EventsManager.OnEndMatch += EndConfuseBall;
        }
    }

    private void EndConfuseBall()
    {
        capHit = true;

        if (confuseBall != null)
        {
            confuseBall.transform.parent = GameManager.instance.fxManager.transform;
            GameManager.instance.fxManager.Stop(confuseBall);
        }

        EventsManager.OnEndTurn -= EndConfuseBall;
        EventsManager.OnEndMatch -= EndConfuseBall;
    }

    private void ResetBall()
    {
        capHit = false;
    }

    public override void FinishAbility()
    {
        base.FinishAbility();

        if (confuseBall != null)
        {
            confuseBall.transform.parent = GameManager.instance.fxManager.transform;
            GameManager.instance.fxManager.Stop(confuseBall);
        }
    }
}
