/*
 * A timer between two Unix times. Its JSON carries the name of its concrete type, so
 * TimerObjectFactory can rebuild a subclass from saved text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TimerObject
{
    public double TimeStart;
    public double TimeEnd;
    public bool Done;
    [NonSerialized] public object[] TimerContent;

    [SerializeField] private string timerType;

    public TimerObject()
    {
        timerType = GetType().AssemblyQualifiedName;
    }

    public virtual void Initialize(double timeStart, double timeEnd, object[] timerContent)
    {
        TimeStart = timeStart;
        TimeEnd = timeEnd;
        TimerContent = timerContent;
        Done = false;
    }

    public virtual string Serialize()
    {
        return JsonUtility.ToJson(this);
    }

    public virtual void Deserialize(Dictionary<string, object> parsedJsonObject)
    {
        // Whole numbers arrive as int, so the values are converted rather than cast.
        TimeStart = Convert.ToDouble(parsedJsonObject[nameof(TimeStart)]);
        TimeEnd = Convert.ToDouble(parsedJsonObject[nameof(TimeEnd)]);
        Done = Convert.ToBoolean(parsedJsonObject[nameof(Done)]);
    }

    public void Stop()
    {
        Done = true;
    }
}
