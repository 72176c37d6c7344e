/*
 * Draws one ability button on each GUI pass. AbilityIndex picks the ability in
 * PlayerController.AbilityArray, and the button uses the rects, textures, tints and styles that
 * the shared AbilityGUIController builds in its Start. Each pass it compares the ability's state
 * with the state seen on the last pass. On a change it asks the controller to start the duration
 * or cooldown ring animation. The controller's coroutines then flip the ringQuarterEnabled flags
 * that this button reads while drawing. Per-index queued flags stop the same animation from being
 * started twice, and they are cleared when the player activates the ability from Ready.
 */
using UnityEngine;

public class AbilityGUIButton : MonoBehaviour
{
    [SerializeField]
    private int AbilityIndex;

    [SerializeField]
    private AbilityGUIController Controller;

    /// <summary>
    /// Starts at the enum's zero value, so on the first pass SwitchedState runs only if the
    /// ability's state differs from that value.
    /// </summary>
    private Ability.AbilityState lastState;

    private void OnGUI()
    {
        if (Controller.ShowUI && ResourceManager.mainGUI.isDefaultGUI())
        {
            // Depth 4 puts the button beneath the controller's mask pass at depth 3, because lower
            // GUI.depth values draw on top in Unity.
            GUI.depth = 4;
            Ability ability = PlayerController.AbilityArray[AbilityIndex];

            if (ability.CurrentAbilityState != lastState)
            {
                SwitchedState(ability.CurrentAbilityState);
            }

            // The incoming tint is kept so it can be restored after each tinted layer and again at
            // the end, so later GUI code does not inherit a tint.
            Color colorHolder = GUI.color;
            switch (ability.CurrentAbilityState)
            {
                // Locked draws the icon, darkens it with the fill at 0.7 alpha, then draws the
                // lock at half size in the centre.
                case Ability.AbilityState.Locked:
                    GUI.DrawTexture(Controller.ButtonLocations[AbilityIndex], Controller.ButtonTextures[AbilityIndex]);
                    GUI.color = Controller.lockedTint;
                    GUI.DrawTexture(Controller.ButtonLocations[AbilityIndex], Controller.fillTexture);
                    GUI.color = Controller.lockAlpha;
                    GUI.DrawTexture(Controller.ButtonLockLocations[AbilityIndex], Controller.lockTexture);
                    GUI.color = colorHolder;
                    break;
                // InUse draws the underlay, the icon, a lighter fill and the remaining duration.
                // The ring quarters are drawn with the yellow label colour still set, and the
                // duration coroutine turns them off one by one.
                case Ability.AbilityState.InUse:
                    GUI.color = Controller.underfillTint;
                    GUI.DrawTexture(Controller.ButtonLocations[AbilityIndex], Controller.fillUnderlay);
                    GUI.color = colorHolder;
                    GUI.DrawTexture(Controller.ButtonLocations[AbilityIndex], Controller.ButtonTextures[AbilityIndex]);
                    GUI.color = Controller.inUseTint;
                    GUI.DrawTexture(Controller.ButtonLocations[AbilityIndex], Controller.fillTexture);
                    GUI.color = Color.yellow;
                    GUI.Label(Controller.ButtonLocations[AbilityIndex], ability.DurationText, Controller.DigitStyle);
                    for (int i = 0; i < 4; ++i)
                    {
                        if (Controller.ringQuarterEnabled[AbilityIndex, i])
                        {
                            GUI.DrawTexture(Controller.ButtonLocations[AbilityIndex], Controller.ringQuarterTextures[i]);
                        }
                    }
                    break;
                // Cooldown uses the same layers with a darker tint. BigDigitStyle, fitted to
                // "55:55" rather than "55", is used when the ability flags its cooldown text as
                // big.
                case Ability.AbilityState.OnCoolDown:
                    GUI.color = Controller.underfillTint;
                    GUI.DrawTexture(Controller.ButtonLocations[AbilityIndex], Controller.fillUnderlay);
                    GUI.color = colorHolder;
                    GUI.DrawTexture(Controller.ButtonLocations[AbilityIndex], Controller.ButtonTextures[AbilityIndex]);
                    GUI.color = Controller.cooldownTint;
                    GUI.DrawTexture(Controller.ButtonLocations[AbilityIndex], Controller.fillTexture);
                    GUI.color = colorHolder;
                    GUI.Label(Controller.ButtonLocations[AbilityIndex], ability.CoolDownText, ability.CoolDownTextBig ? Controller.BigDigitStyle : Controller.DigitStyle);
                    for (int i = 0; i < 4; ++i)
                    {
                        if (Controller.ringQuarterEnabled[AbilityIndex, i])
                        {
                            GUI.DrawTexture(Controller.ButtonLocations[AbilityIndex], Controller.ringQuarterTextures[i]);
                        }
                    }
                    break;
                case Ability.AbilityState.Ready:
                    GUI.DrawTexture(Controller.ButtonLocations[AbilityIndex], Controller.ButtonTextures[AbilityIndex]);

                    // The hitbox is 20% larger than the icon, and a click counts only when mainGUI
                    // reports this depth as interactable.
                    if (mainGUI.IsGUIinteractable(GUI.depth) &&
                       GUI.Button(Controller.ButtonHitboxes[AbilityIndex], GUIContent.none, GUIStyle.none))
                    {
                        // Clearing both queued flags lets the next InUse and OnCoolDown
                        // transitions start fresh animations.
                        Controller.cooldownAniQueued[AbilityIndex] = Controller.durationAniQueued[AbilityIndex] = false;
                        ability.ActivateAbility();
                    }
                    break;
            }

            // The rotating full ring (texture slot 4) is drawn in any state while AniRingEnabled
            // is set. SwitchedState clears it on Ready.
            if (Controller.AniRingEnabled[AbilityIndex])
            {
                GUI.DrawTexture(Controller.ringAniRects[AbilityIndex].rect, Controller.ringQuarterTextures[4]);
            }

            GUI.color = colorHolder;
        }
    }

    /// <summary>
    /// Records the new state. InUse turns all four quarters on and starts the duration animation.
    /// OnCoolDown turns them all off and starts the cooldown animation, which turns them back on in
    /// order. Ready hides the ring. Locked changes nothing.
    /// </summary>
    private void SwitchedState(Ability.AbilityState state)
    {
        lastState = state;
        switch (state)
        {
            case Ability.AbilityState.InUse:
                if (!Controller.durationAniQueued[AbilityIndex])
                {
                    Controller.durationAniQueued[AbilityIndex] = true;
                    Controller.ToggleRingQuarters(AbilityIndex, true);
                    Controller.StartDurationAnimation(AbilityIndex);
                }

                break;
            case Ability.AbilityState.OnCoolDown:
                if (!Controller.cooldownAniQueued[AbilityIndex])
                {
                    Controller.cooldownAniQueued[AbilityIndex] = true;
                    Controller.ToggleRingQuarters(AbilityIndex, false);
                    Controller.StartCooldownAnimation(AbilityIndex);
                }

                break;
            case Ability.AbilityState.Ready:
                Controller.AniRingEnabled[AbilityIndex] = false;
                break;
            default:
                break;
        }
    }
}
