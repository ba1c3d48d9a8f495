/*
 * Sends log messages to the registered ILogger sinks through one static instance, and also routes
 * every message the engine logs into the same sinks by severity. Until Init has run, AddLogger and
 * the static Info, Warning and Error calls do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Logger
{
    private static Logger Instance = null;

    private List<ILogger> Loggers;

    public Logger()
    {
        // The handler is subscribed once per instance. Because Init reuses an existing Instance,
        // calling Init again does not add a second handler.
        Application.logMessageReceived += HandleLog;
    }

    public static void Init()
    {
        if (Instance == null)
        {
            Instance = new Logger();
        }
        // This runs on every Init call, so any loggers added before a later Init are dropped.
        Instance.Loggers = new List<ILogger>();
    }

    public static void AddLogger(ILogger logger)
    {
        if (Instance != null)
        {
            Instance.Loggers.Add(logger);
        }
    }

    public static void Info(string msg, string callstack = null)
    {
        if (Instance != null)
        {
            foreach (ILogger logger in Instance.Loggers)
            {
                logger.Info(msg, callstack);
            }
        }
    }

    public static void Warning(string msg, string callstack = null)
    {
        if (Instance != null)
        {
            foreach (ILogger logger in Instance.Loggers)
            {
                logger.Warning(msg, callstack);
            }
        }
    }

    public static void Error(string msg, string callstack = null)
    {
        if (Instance != null)
        {
            foreach (ILogger logger in Instance.Loggers)
            {
                logger.Error(msg, callstack);
            }
        }
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Exceptions and asserts are reported as errors, and plain logs or any other type go to
        // Info.
        if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
        {
            Error(logString, stackTrace);
        }
        else if (type == LogType.Warning)
        {
            Warning(logString, stackTrace);
        }
        else
        {
            Info(logString, stackTrace);
        }
    }
}
