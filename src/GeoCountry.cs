/*
 * Decides at start-up whether the player is in a GDPR country by querying a public IP geolocation
 * service and reports one of three outcomes: GDPR country, other country, or failure. The request
 * runs synchronously inside Start, and a delayed TimeOut call reports failure if nothing has been
 * delivered by then. All three reporting methods share the gainResult latch, so the first
 * delivered outcome wins and later ones are ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using MiniJSON;
using UnityEngine;

public class GeoCountry : MonoBehaviour
{
    /// <summary>
    /// Two-letter country codes compared with the countryCode field of the reply.
    /// </summary>
    private readonly List<string> GDPRCountries = new List<string>
    {
        "GB", "DE", "FR", "ES", "IT", "PL", "NL", "SE",
        "BE", "AT", "CZ", "DK", "FI", "PT", "IE", "RO", 
        "GR", "HU", "SK", "BG", "LT", "LV", "LU", "SI",
        "HR", "EE", "CY", "MT"
    };

    /// <summary>
    /// Seconds; used as the Invoke delay and, times 1000, as the request timeout in milliseconds (7
    /// gives 7000).
    /// </summary>
    [SerializeField] private float gdprTimeOut = 7;

    public event Action OnGDPRCountryDetected;
    public event Action OnFailedDetectCountry;
    public event Action OnCountryApproved;
    
    /// <summary>
    /// Set only when an event actually had a subscriber, so an outcome with no listener does not
    /// block a later one.
    /// </summary>
    private bool gainResult;

    private void Start()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            FailDetect();
        }

        Invoke(nameof(TimeOut), gdprTimeOut);
        
        try
        {
            var request = WebRequest.Create("http://ip-api.com/json");

            request.Method = "GET";
            request.ContentType = "application/json; charset=utf-8";
            request.Timeout = 1000 * (int)gdprTimeOut;

            // Blocks the main thread until a reply arrives or the timeout expires.
            var response = request.GetResponse();
            GeoData geoData = null;

            using (var stream = response.GetResponseStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                string completeString = reader.ReadToEnd();

                Debug.Log(completeString);

                // A missing key in the casts below throws, and the catch turns that into a failure
                // report.
                var dictionary = Json.Deserialize(completeString) as Dictionary<string, object>;

                if (dictionary != null)
                {
                    geoData = new GeoData
                    {
                        Country = (string)dictionary["country"],
                        IpAddress = (string)dictionary["query"],
                        Status = (string)dictionary["status"],
                        CountryCode = (string)dictionary["countryCode"]
                    };

                    if (geoData.Status != GeoData.SuccessResult)
                    {
                        FailDetect();
                        Debug.LogError("Unsuccessful geo data request: " + completeString); 
                        return;
                    }
                    Debug.Log($"User's Country: \"{geoData.Country}\"; Query: \"{geoData.IpAddress}\"");
                }
            }

            // Reached when the body did not parse into a JSON object.
            if (geoData == null)
            {
                FailDetect();
                return;
            }

            if (GDPRCountries.Contains(geoData.CountryCode))
            {
                GdprCountryDetected();
                return;
            }

            NotGdprCountryDetected();
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
            FailDetect();
        }
    }

    private void TimeOut()
    {
        FailDetect();
    }

    private void FailDetect()
    {
        if (gainResult)
            return;
        
        if (OnFailedDetectCountry != null)
        {
            OnFailedDetectCountry();
            gainResult = true;
        }
    }

    private void NotGdprCountryDetected()
    {
        if (gainResult)
            return;
        
        if (OnCountryApproved != null)
        {
            OnCountryApproved();
            gainResult = true;
        }
    }

    private void GdprCountryDetected()
    {
        if (gainResult)
            return;
        
        if (OnGDPRCountryDetected != null)
        {
            OnGDPRCountryDetected();
            gainResult = true;
        }
    }
}

/// <summary>
/// Values read from the geolocation reply; Status equals SuccessResult when the lookup worked.
/// </summary>
public class GeoData
{
    public const string SuccessResult = "success";
   
    public string Status { get; set; }
    public string Country { get; set; }
    public string IpAddress { get; set; }
    public string CountryCode { get; set; }
}
