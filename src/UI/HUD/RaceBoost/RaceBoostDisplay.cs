/*
 * Drives one race-boost card. Setup fills its name, description, image, tint and quantity from a
 * template, subscribes to the player's resource-added and boost-selected events, and starts a
 * coroutine that holds the intro until root UI transitions end and a per-card delay runs out.
 * Selection changes swap between the select and deselect animations and the button label. A gain
 * of the boost's currency selects the boost and refreshes the count, and this is deferred to
 * Update while the card is inactive. Tapping toggles the boost when the player has some, or opens
 * an upsell dialog otherwise.
 */
using System.Collections;
using DG.Tweening;
using com.torvinex.sharedlang;
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.config;
using UnityEngine.Events;
using Logger = com.torvinex.logger.LogMessage;

namespace UI.HUD.RaceBoost
{
    public class RaceBoostDisplay :  MonoBehaviour
    {
        /// <summary>
        /// Translation keys, not display text; they are assigned to the button's TextId.
        /// </summary>
        [UnityReference(typeof(LangConfig), typeof(Translation), null)]
        [SerializeField]
        private string buttonTextUse = "button-use";

        [UnityReference(typeof(LangConfig), typeof(Translation), null)]
        [SerializeField]
        private string buttonTextUnuse = "button-cancel";

        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text descText;
        [SerializeField]
        private GameObject descriptionRoot;
        [SerializeField]
        private Image boostImage;
        [SerializeField]
        private Graphic[] boostRecoloureds;

        [SerializeField]
        private ButtonSymbol button;
        [SerializeField]
        private ResourceSymbol resourceSymbol;
        [SerializeField]
        private Text quantityText;
        [SerializeField]
        private GameObject haveBoosts;
        [SerializeField]
        private GameObject haveNoBoosts;

        [SerializeField]
        private BoostUpsellDialog upsellDialogPrefab;

        [SerializeField]
        private UIAnimSequence activateSequence; 
        [SerializeField]
        private UIAnimSequence selectSequence;
        [SerializeField]
        private UIAnimSequence deselectSequence; 
        [SerializeField]
        private UIAnimSequence quantityIncreaseSequence;
        
        private PlayerProfile playerProfile;
        private RaceBoostTemplate template;

        private float showDelay;

        /// <summary>
        /// Holds the latest matching resource event received while the card was inactive; only one
        /// is kept, so a newer event replaces an older one.
        /// </summary>
        private ResourceAddedEvent? incomingResourceAddedEvent;

        public void Setup(PlayerProfile player, RaceBoostTemplate template, float delay)
        {
            showDelay = delay;

            Logger.InfoCh("RaceBoost", "RaceBoostDisplay.Setup");
            this.template = template;
            playerProfile = player;

            if (resourceSymbol)
            {
                resourceSymbol.SetTrackResource(template.quantityCurrency);
            }
            
            Refresh();

            playerProfile.EventBus.AddListener<ResourceAddedEvent>(HandleResourceAdded, gameObject);
            playerProfile.EventBus.AddListener<RaceBoostSelected>(HandleRaceBoostSelected, gameObject);   

            StartCoroutine(ActivateSequenceAfterTransition());
        }

        private IEnumerator ActivateSequenceAfterTransition()
        {
            if (activateSequence)
            {
                // Triggered and then paused straight away, so the animation is held until the
                // waits below end.
                activateSequence.OnTriggerSequence();
                activateSequence.Sequence.Pause();
            }

            // Waits until no root transition is running and the root has reached at least the
            // Enabled state.
            while (App.Instance.RootUI.Transitions.Transitioning ||
                    App.Instance.RootUI.Transitions.State < Transitions.RootTransitionState.Enabled)
            {
                yield return null;
            }

            // Then counts down this card's delay from the palette, so cards appear one after
            // another.
            while (showDelay > 0f)
            {
                showDelay -= Time.deltaTime;
                yield return null;
            }

            if (activateSequence)
            {
                activateSequence.Sequence.Play();
            }

            if (deselectSequence)
            {
                deselectSequence.Reset();
            }

            if (activateSequence)
            {
                while (activateSequence.IsPlaying())
                {
                    yield return null;
                }
            }

            // The selected state is read only after the intro finishes; a selected card jumps
            // straight to the end of its select animation.
            var isSelected = playerProfile.RaceBoosts.IsSelected(template);
            if (selectSequence)
            {
                if (isSelected)
                {
                    selectSequence.OnTriggerSequence();
                    selectSequence.Skip();
                }
                else
                {
                    selectSequence.Reset();
                }
            }

            if (button)
            {
                button.TextId = isSelected ? buttonTextUnuse : buttonTextUse;
            }
        }

        private void HandleRaceBoostSelected(RaceBoostSelected selected)
        {
            // Events for other boosts are ignored.
            if (selected.template == template)
            {
                UIAnimSequence toReset, toPlay;

                if (selected.isSelected)
                {
                    toReset = deselectSequence;
                    toPlay = selectSequence;
                }
                else
                {
                    toReset = selectSequence;
                    toPlay = deselectSequence;
                }

                // A still-playing opposite animation is skipped to its end before the new one
                // starts.
                if (toReset && toReset.IsPlaying())
                {
                    toReset.Skip();
                }

                if (toPlay)
                {
                    toPlay.OnTriggerSequence();
                }

                if (button)
                {
                    button.TextId = selected.isSelected ? buttonTextUnuse : buttonTextUse;
                }
            }
        }

        private void HandleResourceAdded(ResourceAddedEvent add)
        {
            if (add.type == template.quantityCurrency)
            {
                if (isActiveAndEnabled)
                {
                    HandleResourceAddedWhenActive(add);
                }
                else
                {
                    // An inactive card does not animate now; Update handles the event once the
                    // card is active and enabled again, since Update only runs then.
                    incomingResourceAddedEvent = add;
                }
            }
        }

        void Update()
        {
            if (incomingResourceAddedEvent.HasValue)
            {
                HandleResourceAddedWhenActive(incomingResourceAddedEvent.Value);
                incomingResourceAddedEvent = null;
            }
        }

        private void HandleResourceAddedWhenActive(ResourceAddedEvent add)
        {
            // Gaining this boost's currency selects the boost if it was not already selected.
            if (!playerProfile.RaceBoosts.IsSelected(template))
            {
                playerProfile.RaceBoosts.ToggleBoost(template);
            }

            RefreshQuantity();
            // Only positive gains play the increase animation; the count refreshes either way.
            if (add.delta > 0)
            {
                if (quantityIncreaseSequence)
                {
                    quantityIncreaseSequence.OnTriggerSequence();
                }
            }
        }

        private void Refresh()
        {
            if (nameText)
            {
                nameText.text = Lang.Tran(template.name);
            }

            if (descText)
            {
                descText.text = Lang.Tran(template.description);
            }

            if (boostImage)
            {
                ResourceCache.LoadSpriteIntoImage(template.image, boostImage,
                    ResourceCache.Scope.Permanent);
            }
            
            // The colour value is taken without a leading '#'; a value that does not parse leaves
            // the graphics' colours unchanged.
            if (boostRecoloureds != null && ColorUtility.TryParseHtmlString('#' + template.backgroundColour, out var colour))
            {
                foreach (var recoloured in boostRecoloureds)
                {
                    if (recoloured)
                    {
                        recoloured.color = colour;
                    }
                }
            }

            RefreshQuantity();
        }

        private void RefreshQuantity()
        {
            int quantity = playerProfile.Resources.Get(template.quantityCurrency);
            // Exactly one of the two roots is shown; a count of zero or below shows the no-boost
            // state.
            GameObjectUtils.SetActiveIfExists(haveBoosts, quantity > 0);
            GameObjectUtils.SetActiveIfExists(haveNoBoosts, quantity <= 0);

            if (quantityText)
            {
                quantityText.text = StringUtils.AddCommasToInt(quantity);
            }
        }

        public void Tapped()
        {
            if (template != null)
            {
                var quantity = playerProfile.Resources.Get(template.quantityCurrency);
                // With none left, a dialog opens only if the template lists upsells; otherwise the
                // tap does nothing.
                if (quantity > 0)
                {
                    playerProfile.RaceBoosts.ToggleBoost(template);
                }
                else if (template.upsells is {Length: > 0})
                {
                    var dialog = App.Instance.RootUI.AddDialogPrefab(upsellDialogPrefab);
                    dialog.Setup(template.upsells, template.id);
                }
            }
        }

        public void ToggleDescription()
        {
            // Flips visibility on each call.
            descriptionRoot.SetActive(!descriptionRoot.activeSelf);
        }
    }
}
