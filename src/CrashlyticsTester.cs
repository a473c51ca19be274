/*
 * Throws a test exception from the frame update on a fixed countdown for as long as the behaviour
 * is active.
 */
using UnityEngine;
using System;
using Firebase.Analytics;
using Firebase.Extensions;
using Firebase.Messaging;
using Firebase.DynamicLinks;
using Firebase;

using Newtonsoft.Json;



public class CrashlyticsTester : MonoBehaviour
{
    private int updatesBeforeException;

    void Start()
    {
        updatesBeforeException = 0;


    }

    void Update()
    {
        throwExceptionEvery60Updates();
    }

    /// <summary>
    /// Triggers an test exception that should show up in Crashlytics every 60 updates.
    /// </summary>
    private void throwExceptionEvery60Updates()
    {
        if (updatesBeforeException > 0)
        {
            --updatesBeforeException;
        }
        else
        {
            // The counter is reset before the throw, because throwing leaves the method. Starting
            // from 0, update 1 throws, updates 2 to 61 count 60 down to 0, and update 62 throws
            // again.
            updatesBeforeException = 60;
            throw new System.Exception("test exception please ignore");
        }
    }
}
