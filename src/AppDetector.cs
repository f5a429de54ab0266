/*
 * Builds store-page URIs by appending a package id to a fixed prefix; the install and review URLs
 * are identical. The installed check returns false, and the install and launch helpers do nothing.
 */
using UnityEngine;

public class AppDetector
{
    public AppDetector()
    {
    }

    public static string GetInstallURL(string id)
    {
        return "market://details?id=" + id;
    }

    public static string GetReviewURL(string id)
    {
        return "market://details?id=" + id;
    }

    public static void Install(string appIdentifier, string installURL)
    {
    }

    public static bool IsApplicationInstalled(string appIdentifier)
    {
        return false;
    }

    public static void LaunchOrProposeInstall(string appIdentifier, string installURL)
    {
    }
}
