/*
 * Rebuilds a saved timer: parses its JSON into a dictionary (whole numbers as int when they fit,
 * other numbers as double), creates the concrete type named in it and lets that type read its fields.
 * Returns null when the type cannot be found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public static class TimerObjectFactory
{
    public static TimerObject Deserialize(string json)
    {
        var parsedJsonObject = new Dictionary<string, object>();
        foreach (var property in JObject.Parse(json).Properties())
        {
            parsedJsonObject[property.Name] = ToPlainValue(property.Value);
        }

        object typeName;
        if (!parsedJsonObject.TryGetValue("timerType", out typeName) || !(typeName is string))
        {
            return null;
        }

        var type = Type.GetType((string)typeName) ?? AppDomain.CurrentDomain.GetAssemblies()
            .Select(x => x.GetType(((string)typeName).Split(',')[0]))
            .FirstOrDefault(x => x != null);
        if (type == null)
        {
            return null;
        }

        var result = (TimerObject)Activator.CreateInstance(type, true);
        result.Deserialize(parsedJsonObject);

        return result;
    }

    private static object ToPlainValue(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Integer:
                var value = token.Value<long>();
                return value >= int.MinValue && value <= int.MaxValue ? (object)(int)value : (double)value;
            case JTokenType.Float:
                return token.Value<double>();
            case JTokenType.Boolean:
                return token.Value<bool>();
            case JTokenType.String:
                return token.Value<string>();
            case JTokenType.Null:
                return null;
            default:
                return token.ToString();
        }
    }
}
