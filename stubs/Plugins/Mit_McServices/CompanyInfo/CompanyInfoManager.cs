// Stand-in for the Mit_McServices company-info service: opens the company's privacy policy page.
using System;
using UnityEngine;

namespace Mit_McServices.CompanyInfo
{
    public class CompanyInfoManager
    {
        static CompanyInfoManager instance;

        public static CompanyInfoManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CompanyInfoManager();
                }
                return instance;
            }
        }

        public void DisplayPrivacyPolicy()
        {
            Application.OpenURL(Environment.GetEnvironmentVariable("GOLF_PRIVACY_POLICY_URL") ?? "http://localhost/privacy");
        }
    }
}
