/*
 * Declares delegate signatures for text-returning command handlers and game event callbacks.
 */
using System;


public delegate string CommandHandler(string[] commandparams);

public delegate void GameEventHandler(GameEvent gameEvent);
