/*
 * Fills a profile header with a user's avatar, country flag, level, XP bar and rank, and animates
 * the avatar zooming out into a larger panel and back. FillData resets the view, then asks
 * SpriteCacheManager for the avatar; the sprite arrives either at once or later through callbacks.
 * Each callback ignores any answer whose URL no longer matches avatarUrl, so only the newest
 * request updates the view. The zoom signals start the in and out coroutines, and animatingZoomed
 * stops them from overlapping. Update makes the close button and background clickable once the
 * opening time has passed. Awake must run before either animation, because it caches the zoomed
 * image's CanvasGroup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ServerSide.Mgsm;
using SpriteCaching;
using UnityEngine;
using UnityEngine.UI;
using DALTETEC.Utils;
using DALTETEC.Switches;
using MC;
public  class UIUserDataHeader : MonoBehaviour
{
    /// <summary>
    /// World position the zoomed image travels to when opened; Awake copies it into
    /// zoomedImageStartPosition.
    /// </summary>
    public UnityEngine.Vector2 startAbsolutePosition;
    [Header("User Section")]
    public Image                      ImgUserAvatar;
    public GameObject                 FlagRoot;
    public Image                      UserFlag;
    public Text                       TfUserName;
    public Text                       TfLevel;
    public Text                       TfXpLabel;
    public Text                       TfXp;
    public Image                      ExpBar;
    public RectTransform              UserImageRoot;
    public Text                       TfUserId;
    public Text                       TfUserRank;
    public GameObject                 BtZoomGo;
    public Button                     zoomButton;
    [Header("User Zoomed Image Section")]
    public GameObject                 ZoomedImagePanel;
    public RectTransform              ZoomedImageContent;
    public Image                      ZoomedImage;
    public GameObject                 ZoomedImageGo;
    public UIUserElement              uiUser;
    public CanvasGroup                closeButtonCanvasGroup;
    public CanvasGroup                bgClickableCanvasGroup;
    /// <summary>
    /// URL of the most recent avatar request. Both the small and large requests write it, and every
    /// callback compares against it.
    /// </summary>
    private string                    avatarUrl                = ""; 
    private CoreUserDetails           shownCoreDetails;
    /// <summary>
    /// Rich-text size value placed around the user ID label in FillData.
    /// </summary>
    private string                    sizeInfo                 = "32";
    private Vector3                   zoomedImageStartPosition;
    /// <summary>
    /// True while either zoom coroutine runs; the zoom signals start no new animation while it is
    /// set.
    /// </summary>
    private bool                      animatingZoomed          = false;
    /// <summary>
    /// Opening runs 0.25 s of movement followed by 0.2 s of close-button fade; Update uses the 0.45
    /// s sum as its deadline.
    /// </summary>
    private float                     zoomedImageAnimDuration  = 0.25f;
    private float                     closeButtonzoomedImageAnimDuration  = 0.2f;
    private bool                      isGuest                  = false;
    private CanvasGroup               zoomedImageCanvasGroup;
    /// <summary>
    /// Time.time when the open animation started; Update compares it against the combined duration
    /// while openAnimationFlag is set.
    /// </summary>
    private float openAnimationStartTime;
    private bool openAnimationFlag = false;
    private static int pageExitId = Animator.StringToHash("Base Layer.PopupStart");

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, so this only pre-wires
    /// references by child name. First throws if a named child is missing. The zoom panel is looked
    /// up as a direct child of this object's grandparent.
    /// </summary>
    private void Reset()
    {
        var components = transform.GetComponentsInChildren<Transform>(true);
        ImgUserAvatar              = components.First(c => c.name == "ImgUserAvatar").GetComponent<Image>();
        FlagRoot                   = components.First(c => c.name == "FlagRoot").gameObject;
        UserFlag                   = components.First(c => c.name == "ImgFlag").GetComponent<Image>();
        TfUserName                 = components.First(c => c.name == "TfUserName").GetComponent<Text>();
        TfLevel                    = components.First(c => c.name == "TfLevel").GetComponent<Text>();
        TfXp                       = components.First(c => c.name == "TfUserXp").GetComponent<Text>();
        UserImageRoot              = components.First(c => c.name == "UserImageRoot").GetComponent<RectTransform>();
        TfUserId                   = components.First(c => c.name == "TfUserId").GetComponent<Text>();
        BtZoomGo                   = components.First(c => c.name == "BtZoom").gameObject;
        ZoomedImagePanel           = transform.parent.parent.Find("ZoomedImagePanel ").gameObject;
        ZoomedImage                = ZoomedImagePanel.transform.Find("ZoomedImageUserRoot/ZoomedImageUser").GetComponent<Image>();
        ZoomedImageContent         = ZoomedImagePanel.transform.Find("ZoomedImageUserRoot/ZoomedImageUser").GetComponent<RectTransform>();
        ZoomedImageGo              = ZoomedImagePanel.transform.Find("ZoomedImageUserRoot/ZoomedImageUser").gameObject;
    }
    public void OnHide()
    {
    }
    /// <summary>
    /// Restores the default header state before new data is shown: flag hidden, zoom panel hidden,
    /// zoom button shown and clickable, not a guest.
    /// </summary>
    public void ResetData()
    {
        FlagRoot.SetActive(false);
        ZoomedImageContent.gameObject.SetActive(false);
        if (ZoomedImageGo)
        {
            ZoomedImageGo.SetActive(false);
        }
        ZoomedImageContent.gameObject.SetActive(false);
        animatingZoomed = false;
        BtZoomGo.SetActive(true);
        isGuest = false;
        zoomButton.interactable = true;
   }
    /// <summary>
    /// ResetData runs first so that guest state and zoom availability from a previous user do not
    /// carry over.
    /// </summary>
    public void FillData(GameActivityUserDetails activityDetails, CoreUserDetails coreDetails)
    {
        ResetData();
        string loadCategory = SpriteCacheManager.TEMPORARY_CATEGORY;
        shownCoreDetails = coreDetails;
        // The header shows the small avatar; the large one is only requested when zooming.
        avatarUrl = UserAvatar.GetAvatarUrl(coreDetails.Id,UserAvatar.SizeTier.Small);
        // Display names starting with "Guest_" use the default avatar URL, loaded into the
        // permanent cache category instead of the temporary one.
        if (coreDetails.DisplayName.StartsWith("Guest_"))
        {
            isGuest = true;
            avatarUrl = UserAvatar.GetDefaultAvatarUrl();
            loadCategory = SpriteCacheManager.PERMANENT_CATEGORY;
        }
        // A falsy result shows the default avatar and disables zoom. OnAvatarReceived re-enables
        // zoom for non-guests if the sprite arrives later.
        var avatarSprite = SpriteCacheManager.Instance.GetSpriteFromCache(avatarUrl, loadCategory, OnAvatarReceived, OnAvatarFailedReceived);
        if (!avatarSprite)
        {
            ImgUserAvatar.sprite = PlayerData.Instance.DefaultAvatarSprite;
            BtZoomGo.SetActive(false);
            zoomButton.interactable = false;
        }
        else
        {
            ImgUserAvatar.sprite = avatarSprite;
        }
        FlagRoot.SetActive(true);
        UserFlag.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(activityDetails.CountryCode);
        TfLevel.text = activityDetails.Level.ToString();
        // Unlike UIUserElement.Initialize, there is no ContainsKey check here, so the user's level
        // must exist in progressDictionary.
        int xpNeededForNextLevel = ConfigurationManager.Instance.XpProgressionConfigs.progressDictionary[activityDetails.Level].XpNeededForNextLevel;
        TfXpLabel.text = LocalizationManager.Instance.GetLocaleString("tier_xp") + ":";
        // Produces text like "<size=32>label: raw name</size>", using the raw display name instead
        // of DisplayName.
        TfUserId.text = "<size="+sizeInfo+">" + LocalizationManager.Instance.GetLocaleString("profile_id") + ": " + coreDetails.DisplayNameRaw + "</size>";
        TfUserName.text =  coreDetails.DisplayName;
        TfXp.text = activityDetails.Xp.ToString() + " / " + xpNeededForNextLevel;
        TfUserRank.text = PlayerData.Instance.BuildUserRank(activityDetails.Level);
        // The bar is scaled on X. For example, 150 XP of 200 gives 0.75. Clamp01 keeps the scale
        // within 0..1 when Xp exceeds the requirement.
        float currentXpFill = (float)activityDetails.Xp / (float)xpNeededForNextLevel;
        ExpBar.transform.localScale = new Vector3(Mathf.Clamp01(currentXpFill),1,1);
    }
    /// <summary>
    /// Guests have no zoom. For other users the large avatar replaces avatarUrl, so a small-avatar
    /// callback still pending is ignored from here on.
    /// </summary>
    public void Signal_OnZoomReleased()
    {
        if (isGuest)
        {
            return;
        }
        avatarUrl = UserAvatar.GetAvatarUrl(shownCoreDetails.Id,UserAvatar.SizeTier.Large);
        string loadCategory = SpriteCacheManager.TEMPORARY_CATEGORY;
        loadCategory = SpriteCacheManager.PERMANENT_CATEGORY;
        var avatarSprite = SpriteCacheManager.Instance.GetSpriteFromCache(avatarUrl, loadCategory, OnZoomedAvatarReceived, OnZoomedAvatarFailedReceived);
        // Until the large sprite arrives, the zoom shows the small header sprite;
        // OnZoomedAvatarReceived swaps it in later.
        if (!avatarSprite)
        {
            ZoomedImage.sprite = ImgUserAvatar.sprite;
        }
        else
        {
            ZoomedImage.sprite = avatarSprite;
        }
        // While an animation is running, the sprite is still updated but no second coroutine
        // starts.
        if (!animatingZoomed)
        {
            StartCoroutine(AnimateZoomedImageIn());
        }
    }
    public void Signal_OnZoomObjectClosed()
    {
        if (!animatingZoomed)
        {
            StartCoroutine(AnimateZoomedImageOut());
        }
    }
    /// <summary>
    /// Drops the answer if it is for an older request. Otherwise it shows the sprite and enables
    /// zoom only for non-guests.
    /// </summary>
    private void OnAvatarReceived(Sprite avatarSprite, string requestedUrl)
    {
        if (avatarUrl != requestedUrl)
        {
            return;
        }
        BtZoomGo.SetActive(!isGuest);
        zoomButton.interactable = !isGuest;
        ImgUserAvatar.sprite = avatarSprite;
        ImgUserAvatar.gameObject.SetActive(true);
    }
    private void OnZoomedAvatarReceived(Sprite avatarSprite, string requestedUrl)
    {
        if (avatarUrl != requestedUrl)
        {
            return;
        }
        ZoomedImage.sprite = avatarSprite;
    }
    /// <summary>
    /// On a failed large-avatar load, the zoomed image keeps the small sprite set by
    /// Signal_OnZoomReleased.
    /// </summary>
    private void OnZoomedAvatarFailedReceived(string requestedUrl)
    {
        if (avatarUrl != requestedUrl)
        {
            return;
        }
    }
    /// <summary>
    /// Falls back to the default avatar. Zoom stays disabled as FillData left it, because only
    /// OnAvatarReceived re-enables it.
    /// </summary>
    private void OnAvatarFailedReceived(string requestedUrl)
    {
        if (avatarUrl != requestedUrl)
        {
            return;
        }
        ImgUserAvatar.sprite = PlayerData.Instance.DefaultAvatarSprite;
        ImgUserAvatar.gameObject.SetActive(true);
    }
    /// <summary>
    /// Opens in two phases. First, over zoomedImageAnimDuration, the image grows from the avatar's
    /// on-screen rectangle to full size at zoomedImageStartPosition. Then the close button fades in
    /// over closeButtonzoomedImageAnimDuration. Interaction is enabled only at the end.
    /// </summary>
    private IEnumerator AnimateZoomedImageIn()
    {
        openAnimationStartTime = Time.time;
        openAnimationFlag = true;
        ZoomedImageGo.SetActive(true);
        ZoomedImageContent.gameObject.SetActive(true);
        closeButtonCanvasGroup.interactable = false;
        closeButtonCanvasGroup.alpha = 0.0f;
        bgClickableCanvasGroup.interactable = false;
        bgClickableCanvasGroup.alpha = 0.0f;
        zoomedImageCanvasGroup.alpha = 0.0f;
        Vector3 startPosition = zoomedImageStartPosition;
        float time = 0.0f;
        ZoomedImageContent.position = UserImageRoot.position;
        // Scale that makes the zoomed image cover the avatar exactly. For example, a 100-wide root
        // at scale 1 over a 400-wide image gives 0.25.
        float ratioWidth = UserImageRoot.rect.width * UserImageRoot.transform.localScale.x / ZoomedImage.rectTransform.rect.width;    
        float ratioHeight = UserImageRoot.rect.height * UserImageRoot.transform.localScale.y / ZoomedImage.rectTransform.rect.height;
        ZoomedImageContent.transform.localScale = new Vector3(ratioWidth,ratioHeight,1.0f);
        // The mask grows to 1.7 times its starting size, for example 200 to 340.
        // AnimateZoomedImageOut divides by 1.7 to undo it.
        float maskFinalWidth = ZoomedImageContent.rect.width * 1.7f;
        float maskFinalHeight = ZoomedImageContent.rect.height * 1.7f;
        float maskInitialWidth = ZoomedImageContent.rect.width;
        float maskInitialHeight = ZoomedImageContent.rect.height;
        animatingZoomed = true;
        while (time < zoomedImageAnimDuration)
        {
            // Alpha eases up only while under 5% of the duration has elapsed, then is set to 1.
            if ((time / zoomedImageAnimDuration) <= 0.05f)
            {
                zoomedImageCanvasGroup.alpha = DALTETEC.Math.DALTETECEasing.EaseInQuad(time, 0.0f, 1.0f, 0.05f);
            }
            else if (zoomedImageCanvasGroup.alpha != 1.0f)
            {
                zoomedImageCanvasGroup.alpha = 1.0f;
            }
            // X uses ease-in and Y uses ease-out, so the image moves along a curve rather than a
            // straight line.
            float newX = DALTETEC.Math.DALTETECEasing.EaseInQuad(time, UserImageRoot.position.x, startPosition.x - UserImageRoot.position.x, zoomedImageAnimDuration);
            float newY = DALTETEC.Math.DALTETECEasing.EaseOutQuad(time, UserImageRoot.position.y, startPosition.y - UserImageRoot.position.y, zoomedImageAnimDuration);
            ZoomedImageContent.transform.position = new Vector3(newX, newY, ZoomedImageContent.transform.position.z);
            float newScaleX = DALTETEC.Math.DALTETECEasing.EaseInQuad(time, ratioWidth, 1.0f - ratioWidth, zoomedImageAnimDuration);
            float newScaleY = DALTETEC.Math.DALTETECEasing.EaseInQuad(time, ratioHeight, 1.0f - ratioHeight, zoomedImageAnimDuration);
            ZoomedImageContent.transform.localScale = new Vector3(newScaleX, newScaleY, 1.0f);
            float newMaskWidth = DALTETEC.Math.DALTETECEasing.EaseInQuad(time, maskInitialWidth, maskFinalWidth - maskInitialWidth, zoomedImageAnimDuration);
            float newMaskHeight = DALTETEC.Math.DALTETECEasing.EaseInQuad(time, maskInitialHeight, maskFinalHeight - maskInitialHeight, zoomedImageAnimDuration);
            ZoomedImageContent.sizeDelta = new Vector2(newMaskWidth, newMaskHeight);
            // The clickable background fades in over the second half, with progress remapped from
            // 0.5..1 to 0..0.5 over a 0.5 span.
            if ((time / zoomedImageAnimDuration) >= 0.5f)
            {
                bgClickableCanvasGroup.alpha = DALTETEC.Math.DALTETECEasing.EaseOutQuad((time / zoomedImageAnimDuration) - 0.5f, 0.0f, 1.0f, 0.5f);
            }
            // Time advances after sampling, so the last frame can stop short of the end; the lines
            // after the loop snap every value to its final state.
            time += UnityEngine.Time.deltaTime;
            yield return null;
        }
        zoomedImageCanvasGroup.alpha = 1.0f;
        ZoomedImageContent.position = zoomedImageStartPosition;
        ZoomedImageContent.transform.localScale = new Vector3(1.0f,1.0f, 1.0f);
        ZoomedImageContent.sizeDelta = new Vector2(maskFinalWidth, maskFinalHeight);
        time = 0.0f;
        while(time < closeButtonzoomedImageAnimDuration)
        {
            closeButtonCanvasGroup.alpha = DALTETEC.Math.DALTETECEasing.EaseOutQuad(time, 0.0f, 1.0f, closeButtonzoomedImageAnimDuration);
            time += UnityEngine.Time.deltaTime;
            yield return null;
        }
        closeButtonCanvasGroup.alpha = 1.0f;
        closeButtonCanvasGroup.interactable = true;
        bgClickableCanvasGroup.interactable = true;
        bgClickableCanvasGroup.alpha = 1.0f;
        // Waits one more frame before clearing animatingZoomed, so a close cannot start in the
        // same frame the open finishes.
        yield return null;
        animatingZoomed = false;
    }
    /// <summary>
    /// Reverses the opening in the opposite order. Interaction is disabled first, then the close
    /// button fades out, then the image shrinks back onto the avatar. The image fades out during
    /// the last quarter of the move.
    /// </summary>
    private IEnumerator AnimateZoomedImageOut()
    {
        closeButtonCanvasGroup.interactable = false;
        bgClickableCanvasGroup.interactable = false;
        animatingZoomed = true;
        float time = 0.0f;
        Vector3 startPosition = zoomedImageStartPosition;  
        Vector3 startScale = ZoomedImageContent.transform.localScale;
        // The target scale is recomputed from the current layout rather than reusing the value
        // from opening.
        float ratioWidth = UserImageRoot.rect.width * UserImageRoot.transform.localScale.x / ZoomedImage.rectTransform.rect.width;    
        float ratioHeight = UserImageRoot.rect.height * UserImageRoot.transform.localScale.y / ZoomedImage.rectTransform.rect.height;
        float maskStartWidth = ZoomedImageContent.rect.width;
        float maskStartHeight = ZoomedImageContent.rect.height;
        // Dividing by 1.7 undoes the opening growth, for example 340 back to 200.
        float maskFinalWidth = ZoomedImageContent.rect.width / 1.7f;
        float maskFinalHeight = ZoomedImageContent.rect.height / 1.7f;
        while(time < closeButtonzoomedImageAnimDuration)
        {
            closeButtonCanvasGroup.alpha = DALTETEC.Math.DALTETECEasing.EaseOutQuad(time, 1.0f, -1.0f, closeButtonzoomedImageAnimDuration);
            time += UnityEngine.Time.deltaTime;
            yield return null;
        }
        closeButtonCanvasGroup.alpha = 0.0f;
        bgClickableCanvasGroup.alpha = 0.0f;
        time = 0.0f;
        while (time < zoomedImageAnimDuration)
        {
            float newX = DALTETEC.Math.DALTETECEasing.EaseOutQuad(time, startPosition.x, UserImageRoot.position.x - startPosition.x, zoomedImageAnimDuration);
            float newY = DALTETEC.Math.DALTETECEasing.EaseInQuad(time, startPosition.y, UserImageRoot.position.y - startPosition.y, zoomedImageAnimDuration);
            ZoomedImageContent.transform.position = new Vector3(newX, newY, ZoomedImageContent.transform.position.z);
            float newScaleX = DALTETEC.Math.DALTETECEasing.EaseOutQuad(time, startScale.x, ratioWidth - startScale.x, zoomedImageAnimDuration);
            float newScaleY = DALTETEC.Math.DALTETECEasing.EaseOutQuad(time, startScale.y, ratioHeight - startScale.y, zoomedImageAnimDuration);
            ZoomedImageContent.transform.localScale = new Vector3(newScaleX, newScaleY, 1.0f);
            float newMaskWidth = DALTETEC.Math.DALTETECEasing.EaseOutQuad(time, maskStartWidth, maskFinalWidth - maskStartWidth, zoomedImageAnimDuration);
            float newMaskHeight = DALTETEC.Math.DALTETECEasing.EaseOutQuad(time, maskStartHeight, maskFinalHeight - maskStartHeight, zoomedImageAnimDuration);
            ZoomedImageContent.sizeDelta = new Vector2(newMaskWidth, newMaskHeight);
            if ((time / zoomedImageAnimDuration) >= 0.75f)
            {
                // Progress is remapped from 0.75..1 to 0..0.25 and eased from 1 down to 0 over a
                // 0.25 span.
                zoomedImageCanvasGroup.alpha = DALTETEC.Math.DALTETECEasing.EaseOutQuad((time / zoomedImageAnimDuration) - 0.75f, 1.0f, -1.0f, 0.25f);
            }
            time += UnityEngine.Time.deltaTime;
            yield return null;
        }
        zoomedImageCanvasGroup.alpha = 0.0f;
        // Snaps to the end state, then hides the panel and moves the content back to the start
        // position while it is inactive.
        ZoomedImageContent.position = UserImageRoot.position;
        ZoomedImageContent.transform.localScale = new Vector3(ratioWidth,ratioHeight, 1.0f);
        ZoomedImageContent.sizeDelta = new Vector2(maskFinalWidth, maskFinalHeight);
        animatingZoomed = false;
        ZoomedImageContent.gameObject.SetActive(false);
        ZoomedImageGo.SetActive(false);
        ZoomedImageContent.position = zoomedImageStartPosition;
        yield return null;
    }
    /// <summary>
    /// The CanvasGroup cached here is used by both coroutines, so they must not run before Awake.
    /// </summary>
    private void Awake()
    {
        zoomedImageCanvasGroup = ZoomedImageContent.GetComponent<CanvasGroup>();
        zoomedImageStartPosition = startAbsolutePosition;
    }
    /// <summary>
    /// Runs on its own, separate from the coroutine. Once 0.45 s have passed since opening started,
    /// it enables the close button and background if they are not already interactive. It checks
    /// only while the zoom object is active.
    /// </summary>
    private void Update()
    {
        if (ZoomedImageGo.activeSelf)
        {
            if (openAnimationFlag)
            {
                float elapsed = Time.time - openAnimationStartTime;
                if (elapsed > (zoomedImageAnimDuration + closeButtonzoomedImageAnimDuration))
            {
                    openAnimationFlag = false;
                    if (!closeButtonCanvasGroup.interactable)
                    {
                        closeButtonCanvasGroup.alpha = 1.0f;
                        closeButtonCanvasGroup.interactable = true;
                    }
                    if (!bgClickableCanvasGroup.interactable)
                    {
                        bgClickableCanvasGroup.interactable = true;
                        bgClickableCanvasGroup.alpha = 1.0f;
                    }
                }
            }
        }
    }
}
