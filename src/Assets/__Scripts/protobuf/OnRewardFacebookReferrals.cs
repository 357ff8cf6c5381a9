/*
 * Sends all the given referral ids to the server in one reward request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PB = global::golf;

public class OnRewardFacebookReferrals : BaseCallbackHandler
{
    public OnRewardFacebookReferrals()
    {
    }

    public static void Send(List<string> facebookReferrals)
    {
        // Null or empty lists send nothing, so an empty reward request is never built.
        if ((facebookReferrals == null) || (facebookReferrals.Count <= 0))
        {
            return;
        }

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.REWARD_REFERRALS;

        // The count is cached before the loop, and each id is appended in list order to the
        // request's repeated field.
        int i, l = facebookReferrals.Count;
        for (i = 0; i < l; i++)
        {
            req.reward_facebook_referrals_data.Add(facebookReferrals[i]);
        }

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }
}
