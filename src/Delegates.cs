using System;


/// <summary>
/// These declarations sit in the global namespace, so with using System they can clash with
/// System.Action and System.Func.
/// </summary>
public delegate void Action();

public delegate void Action<in T1, in T2>(T1 arg1, T2 arg2);

public delegate string CommandHandler(string[] commandparams);

public delegate TResult Func<out TResult>();

public delegate TResult Func<in T, out TResult>(T arg);

public delegate void GameEventHandler(GameEvent gameEvent);
