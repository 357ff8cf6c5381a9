// Stand-in for the GDPR SDK: how often the ad consent popup is asked again and what a refusal leads to.
public class AdConsentParameters
{
    public bool denialTakesToVideo;
    public int repetitionsRequestsInterval;
}
