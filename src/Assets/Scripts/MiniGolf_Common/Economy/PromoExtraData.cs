using System.Collections.Generic;

/// <summary>
/// What the configuration says of each promo (list "promoExtraData"), by promo id.
/// </summary>
public class PromoExtraData
{
    public class Info
    {
        // the bubble and tier promo blocking flags are read from the configuration but not used
        public Info(bool hasBubble, bool blocksTierPromo, bool isTimeframePromo, bool isPomPromo)
        {
            IsTimeframePromo = isTimeframePromo;
            IsPomPromo = isPomPromo;
        }

        public bool IsTimeframePromo { get; private set; }
        public bool IsPomPromo { get; private set; }
    }

    Dictionary<string, Info> promos = new Dictionary<string, Info>();

    public void Setup(Dictionary<string, Info> promos)
    {
        this.promos = promos;
    }

    public Info GetInfo(string promoId)
    {
        Info info;
        promos.TryGetValue(promoId ?? string.Empty, out info);
        return info;
    }
}
