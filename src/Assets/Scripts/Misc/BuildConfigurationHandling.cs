using System;

// The build's settings of where things are fetched from.
public static class BuildConfigurationHandling
{
    // The content server (CDN) base address: the run's GOLF_CONTENT_URL, by default this machine.
    public static class ConfigurationData
    {
        public static string GetCurrentValue()
        {
            string url = Environment.GetEnvironmentVariable("GOLF_CONTENT_URL");
            return string.IsNullOrEmpty(url) ? "http://localhost:7780" : url.TrimEnd('/');
        }
    }
}
