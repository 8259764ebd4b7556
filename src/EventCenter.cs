/*
 * Keeps one multicast CallBack per EType in a static table: AddListener chains a callback onto the
 * entry, RemoveListener unchains it and drops an entry left empty, and Broadcast invokes the whole
 * chain.
 */
using System;
using System.Collections.Generic;

public delegate void CallBack();

/// <summary>
/// 事件中心：按事件类型添加、移除和广播无参数的监听
/// </summary>
public static class EventCenter
{
    private static Dictionary<EType, Delegate> m_EventTable = new Dictionary<EType, Delegate>();

    public static void AddListener(EType eventType, CallBack callBack)
    {
        m_EventTable.TryGetValue(eventType, out Delegate d);
        // For a new key d is null, and null plus callBack is just callBack; adding the same
        // callback twice makes it run twice per Broadcast.
        m_EventTable[eventType] = (CallBack)d + callBack;
    }

    public static void RemoveListener(EType eventType, CallBack callBack)
    {
        if (!m_EventTable.TryGetValue(eventType, out Delegate d))
        {
            return;
        }
        d = (CallBack)d - callBack;
        if (d == null)
        {
            // Dropping the emptied entry stops Broadcast from finding and invoking a null chain.
            m_EventTable.Remove(eventType);
        }
        else
        {
            m_EventTable[eventType] = d;
        }
    }

    //没有监听的广播不做任何事
    public static void Broadcast(EType eventType)
    {
        if (m_EventTable.TryGetValue(eventType, out Delegate d))
        {
            ((CallBack)d)();
        }
    }
}
