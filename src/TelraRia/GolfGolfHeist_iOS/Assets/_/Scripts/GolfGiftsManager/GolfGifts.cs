/*
 * Extends the shared gifts manager to broadcast gift flow starts and ends, and UI refresh
 * requests, to registered listeners through two small handler objects. A flow end plays a sound on
 * success, notifies flow listeners, requests a UI refresh and records analytics, in that order.
 * The cooldown comes from the gifting config, with a one-day fallback. The handlers are created in
 * Awake, so FlowEvents and UiRefreshRequestEvents return null before Awake has run.
 */
using System;
using System.Collections.Generic;

public class GolfGifts : GiftsManager
{
    public interface FlowEventsListener
    {
        void OnGiftFlowBegin( Flow flow );
        void OnGiftFlowEnd( Flow flow, bool success );
    }

    /// <summary>
    /// Keeps each listener once: adding a present listener or removing an absent one does nothing.
    /// </summary>
    public class FlowEventsHanlder
    {
        private List<FlowEventsListener> listeners = new List<FlowEventsListener>();

        public void AddListener( FlowEventsListener listener )
        {
            if( !listeners.Contains( listener ) )
            {
                listeners.Add( listener );
            }
        }

        public void RemoveListener( FlowEventsListener listener )
        {
            if( listeners.Contains( listener ) )
            {
                listeners.Remove( listener );
            }
        }

        internal void OnFlowBegin( Flow flow )
        {
            List<FlowEventsListener> listenersCopy = new List<FlowEventsListener>( listeners ); //we copy it in a new list so that listener can remove themselves on Notify
            // Null entries are skipped, and listeners added during a notification are reached only
            // on the next one.
            foreach( FlowEventsListener item in listenersCopy )
            {
                if( item != null )
                {
                    item.OnGiftFlowBegin( flow );
                }
            }
        }

        internal void OnFlowEnd( Flow flow, bool success )
        {
            List<FlowEventsListener> listenersCopy = new List<FlowEventsListener>( listeners ); //we copy it in a new list so that listener can remove themselves on Notify
            foreach( FlowEventsListener item in listenersCopy )
            {
                if( item != null )
                {
                    item.OnGiftFlowEnd( flow, success );
                }
            }
        }
    }
    

    public interface UiRefreshRequestListener
    {
        void OnUiRefreshRequested();
    }

    public class UiRefreshRequestEventsHandler
    {
        private List<UiRefreshRequestListener> listeners = new List<UiRefreshRequestListener>();

        public void AddListener( UiRefreshRequestListener listener )
        {
            if( !listeners.Contains( listener ) )
            {
                listeners.Add( listener );
            }
        }

        public void RemoveListener( UiRefreshRequestListener listener )
        {
            if( listeners.Contains( listener ) )
            {
                listeners.Remove( listener );
            }
        }

        internal void RequestUiRefresh()
        {
            // Same snapshot and null-skipping rules as the flow handler.
            List<UiRefreshRequestListener> listenersCopy = new List<UiRefreshRequestListener>( listeners ); //we copy it in a new list so that listener can remove themselves on Notify
            foreach( UiRefreshRequestListener item in listenersCopy )
            {
                if( item != null )
                {
                    item.OnUiRefreshRequested();
                }
            }
        }
    }
    

    protected override int CooldownSeconds { get
    {
        if( ConfigurationManager.Instance == null                ||
            ConfigurationManager.Instance.SocialConfigHandler == null ||
            ConfigurationManager.Instance.SocialConfigHandler.CurrentGiftingConfigData == null )
        {
            // 86400 seconds is one day, used when any link of the configuration chain is missing.
            return 86400;
        }
        return ConfigurationManager.Instance.SocialConfigHandler.CurrentGiftingConfigData.GiftCooldownSecs;
    } }

    /// <summary>
    /// Both handlers are owned by this manager and exposed read-only through the properties below.
    /// </summary>
    private FlowEventsHanlder flowEvents;
    private UiRefreshRequestEventsHandler uiRefreshRequestEvents;

    public static new GolfGifts Instance
    {
        get { return ( GolfGifts )GiftsManager.instance ; }
    }

    public FlowEventsHanlder FlowEvents
    {
        get { return flowEvents; }
    }
    
    public UiRefreshRequestEventsHandler UiRefreshRequestEvents
    {
        get { return uiRefreshRequestEvents; }
    }
    
    void Awake()
    {
        base.Awake();
        
        flowEvents              = new FlowEventsHanlder();
        uiRefreshRequestEvents  = new UiRefreshRequestEventsHandler();
    }
    
    protected override void RequestUiRefresh()
    {
        // Routes the base class's refresh request to the registered UI listeners.
        uiRefreshRequestEvents.RequestUiRefresh();
    }

    protected override void OnFlowBegin( Flow flow )
    {
        // Listeners hear of the flow before analytics records it.
        flowEvents.OnFlowBegin( flow );
        GolfAnalytics.Instance.OnGiftActionBegin();
    }
    
    protected override void OnFlowEnd( Flow flow, bool success )
    {
        if( success )
        {
            GameAudioManager.Instance.PlaySound( "sent_gift", false );    
        }

        flowEvents.OnFlowEnd( flow, success );
        // The refresh is requested on failure as well as success.
        RequestUiRefresh();
        GolfAnalytics.Instance.OnGiftActionEnd();
    }

    protected override void OnGiftAlreadyConsumed()
    {
            // The panel fetched by Get is configured before Show, so the message is in place when
            // it appears; the confirm button is hidden.
            UIManager.Instance.Get<UIFeedbackMessage>().Setup( LocalizationManager.Instance.GetLocaleString( "gifting_already_collected_message" ) , showConfirmButton : false );
            UIManager.Instance.Show<UIFeedbackMessage>(); 
    }
}
