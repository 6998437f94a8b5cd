/*
 * Declares three serializable handler signatures with the same shape. Each takes a sender and
 * InfoEventArgs, one for set, one for add and one for delete notifications.
 */
using System;

namespace Designer.Core
{
    [Serializable]
    public delegate void SetEventHandler(object sender, InfoEventArgs e);

    [Serializable]
    public delegate void AddEventHandler(object sender, InfoEventArgs e);

    [Serializable]
    public delegate void DelEventHandler(object sender, InfoEventArgs e);
}
