/*
 * Shows a configured news item until the player has seen it. Check queues Show on the app sequence
 * runner when news config exists, a profile is loaded, its stat conditions all pass and the news
 * id differs from the one stored under NewsLastSeen. Show loads and adds the dialog prefab, fills
 * it through Setup and then holds the runner until the dialog is destroyed or fully closed. The id
 * is stored only when the opening transition completes; ResetLastSeen deletes it so the current
 * news shows again.
 */
using System.Collections;
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.pangolin.ui
{
    public class NewsDialog : BaseDialog
    {
        /// <summary>
        /// Id of the shown news, stored as last seen once the dialog has opened.
        /// </summary>
        string currentId;

        [SerializeField] Text titleText;
        [SerializeField] Text bodyText;
        [SerializeField] ButtonSymbol button;
        [SerializeField] GameObject externalLinkButtonsContainer;
        [SerializeField] ButtonSymbol externalLinkDismissButton;
        [SerializeField] ButtonSymbol externalLinkButton;
        [SerializeField] Image characterImage;

        const string PREF_LAST_SEEN = "NewsLastSeen";
        /// <summary>
        /// Resolved link for OnVisitExternalLink; stays null when no externalLink_id is configured.
        /// </summary>
        string externalUrl;

        public static void Check()
        {
            NewsConfig newsConfig = GameConfigHandler.Instance.Data.NewsConfig;

            if (newsConfig != null
                && App.HasProfile
                && App.Instance.Profile.Stats.CheckConditions(newsConfig.conditions, PlayerStats.TestTypes.And))
            {
                // With nothing stored this is null, so any non-null news id counts as unseen.
                string lastSeenId = PlayerPrefs.GetString(PREF_LAST_SEEN, null);
                if (newsConfig.id != lastSeenId)
                {
                    App.Instance.SequenceRunner.QueueAppend<NewsConfig>(Show, newsConfig);
                }
            }
        }

        public static void ResetLastSeen()
        {
            PlayerPrefs.DeleteKey(PREF_LAST_SEEN);
        }

        static IEnumerator Show(NewsConfig newsConfig)
        {
            var newsDialogPrefab = Resources.Load<NewsDialog>("UIPrefabs/NewsDialog");
            NewsDialog newsDialog = App.Instance.RootUI.Dialogs.AddDialogPrefab(newsDialogPrefab);
            newsDialog.Setup(newsConfig);

            // Holds the sequence runner until the dialog is destroyed, or closed with its
            // transition done.
            while (newsDialog && !(newsDialog.IsClosed && !newsDialog.IsTransitioning))
            {
                yield return null;
            }
        }

        /// <summary>
        /// Each field is applied only when both the widget and its config value are set, otherwise
        /// the prefab's own content stays.
        /// </summary>
        void Setup(NewsConfig newsConfig)
        {
            currentId = newsConfig.id;

            if (titleText && !string.IsNullOrEmpty(newsConfig.titleText_id))
            {
                Lang.SetTran(titleText, newsConfig.titleText_id);
            }

            if (bodyText && !string.IsNullOrEmpty(newsConfig.bodyText_id))
            {
                Lang.SetTran(bodyText, newsConfig.bodyText_id);
            }

            if (characterImage && !string.IsNullOrEmpty(newsConfig.characterImage))
            {
                ResourceCache.LoadSpriteIntoImage(newsConfig.characterImage, characterImage,
                    ResourceCache.Scope.Scene);
            }

            if (button && !string.IsNullOrEmpty(newsConfig.buttonText_id))
            {
                button.TextId = newsConfig.buttonText_id;
            }

            // The dismiss button next to the external link reuses the plain button's text id.
            if (externalLinkDismissButton && !string.IsNullOrEmpty(newsConfig.buttonText_id))
            {
                externalLinkDismissButton.TextId = newsConfig.buttonText_id;
            }

            if (externalLinkButton && !string.IsNullOrEmpty(newsConfig.externalLinkButtonText_id))
            {
                externalLinkButton.TextId = newsConfig.externalLinkButtonText_id;
            }

            if (!string.IsNullOrEmpty(newsConfig.externalLink_id))
            {
                // The link is a localised string with the clide placeholder filled in, so it can
                // carry the player's id.
                externalUrl = Lang.Tran(newsConfig.externalLink_id, "clide",
                    App.Instance.Profile.GetServerOrLocalClide(), null);
            }

            // With a link and showExternalLinkButton set, the external link buttons replace the
            // plain button; otherwise only the plain button shows.
            bool useExternalButton = newsConfig.showExternalLinkButton
                                     && !string.IsNullOrEmpty(newsConfig.externalLink_id);

            if (button != null)
            {
                button.gameObject.SetActive(!useExternalButton);
            }

            if (externalLinkButtonsContainer != null)
            {
                externalLinkButtonsContainer.gameObject.SetActive(useExternalButton);
            }
        }

        protected override void OnTransitionInComplete()
        {
            base.OnTransitionInComplete();
            // Storing the id here rather than in Setup means a dialog removed before its opening
            // transition completes is queued again by the next Check.
            PlayerPrefs.SetString(PREF_LAST_SEEN, currentId);
        }

        public void OnVisitExternalLink()
        {
            // externalUrl is set whenever a link id exists, and the external buttons only show in
            // that case.
            Application.OpenURL(externalUrl);
        }
    }
}
