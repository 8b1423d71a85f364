/*
 * Extension methods on Newtonsoft's JsonTextReader read Unity Vector2, Vector3, Vector4 and
 * Quaternion values and string lists from a token stream that the caller has already positioned.
 * Each vector type has a strict ReadObject/ReadProperty pair that throws on bad input, and a pair
 * that takes a default value, logs a warning and falls back to that default. ReadProperty expects
 * the reader to sit on the property-name token, steps one token onto the value and hands off to
 * ReadObject. ScanProperty and ScanArray first call FindProperty, return false when it fails, and
 * otherwise delegate to the matching read. Components are read through float ReadProperty
 * overloads in a fixed x, y, z, w sequence.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;

using UnityEngine;

namespace Melvezo {
public static class JsonReaderExtMethod
{
    // ------------------------------------------------------------------------
    // Vector2

    public static void ReadObject(this JsonTextReader r, out Vector2 v)
    {
        // Starts from the zero vector, so v holds a defined value before its fields are filled one
        // by one through out arguments.
        v = new Vector2();

        try
        {
            // The reader must be positioned where an object begins; nothing here skips ahead to
            // find one.
            r.ReadStartObject();

            r.ReadProperty("x", out v.x);
            r.ReadProperty("y", out v.y);

            r.ReadEndObject();
        }
        catch(Exception e)
        {
            // Any exception from the component reads, including the "No such property" exception,
            // is rewrapped here. Callers therefore see one exception type, with the original kept
            // as the inner exception. The reader is left wherever the failure happened, because
            // ReadEndObject is skipped.
            throw new ArgumentOutOfRangeException("fail to read Vector2 object.", e);
        }
    }

    public static void ReadProperty(this JsonTextReader r, string key, out Vector2 v)
    {
        v = new Vector2();

        // Checks the current token only and does not search ahead. The TokenType test runs first,
        // so Value is a property-name string by the time it is compared with key.
        if (r.TokenType == JsonToken.PropertyName &&
            r.Value   .Equals(key))
        {
            // Moves onto the value token, which should be the object's StartObject. If the input
            // ends here, Read returns false and control falls through to the throw.
            if (r.Read())
            {
                r.ReadObject(out v);
                return;
            }
        }

        throw new Exception (
            "JsonTextReaderExtMethod.ReadProperty(): No such property: "
                + key + " / "
                + r.LineNumber + " / "
                + r.LinePosition
            );
    }

    public static void ReadObject(this JsonTextReader r, out Vector2 v, Vector2 defaultValue)
    {
        // Because v starts as the default, every early return and every failure yields
        // defaultValue.
        v = defaultValue;

        // A value that is not an object, such as a number or null, is consumed as a single token
        // and the default is kept.
        if (r.TokenType != JsonToken.StartObject)
        {
            r.Read();
            return;
        }

        // After this step the reader is on the first property name inside the object, which the
        // read of x expects.
        r.Read();   // read StartObject

        try
        {
            r.ReadProperty("x", out v.x);
            r.ReadProperty("y", out v.y);
        }
        catch (Exception e)
        {
            // Resets all fields, because components read before the failure would otherwise
            // survive. For example, if x is read as 2 and y fails, v would be left as (2,
            // default.y).
            v = defaultValue;

            Debug.LogWarning (
                "fail to read Vector2 object (default value is used): "
                + e
                );
        }

        // Called on both the success path and the fallback path, unlike the strict variant, where
        // an exception skips the closing step.
        r.ScanEndObject();
    }

    public static void ReadProperty(this JsonTextReader r, string key, out Vector2 v, Vector2 defaultValue)
    {
        v = defaultValue;

        // Unlike the strict ReadProperty, a mismatched key or the end of input is silent here. The
        // default is returned and the reader is not moved.
        if (r.TokenType == JsonToken.PropertyName &&
            r.Value   .Equals(key))
        {
            if (r.Read())
            {
                r.ReadObject(out v, defaultValue);
            }
        }
    }

    public static bool ScanProperty(this JsonTextReader r, string key, out Vector2 v)
    {
        v = new Vector2();

        // When FindProperty fails, the result is the zero vector and false, with no exception.
        if (!r.FindProperty(key)) return false;

        // The key has been located, but the strict read can still throw if the value is not a
        // well-formed x/y object.
        r.ReadProperty(key, out v);
        return true;
    }

    public static bool ScanProperty(this JsonTextReader r, string key, out Vector2 v, Vector2 defaultValue)
    {
        v = defaultValue;

        // The default is returned alongside false when the key is not found.
        if (!r.FindProperty(key)) return false;

        // Returns true once the key is found, even if the value then fails to parse and the
        // default is substituted.
        r.ReadProperty(key, out v, defaultValue);
        return true;
    }

    // ------------------------------------------------------------------------
    // Vector3

    public static void ReadObject(this JsonTextReader r, out Vector3 v)
    {
        // Same shape as the Vector2 reader, with a third component z read after y.
        v = new Vector3();

        try
        {
            r.ReadStartObject();

            r.ReadProperty("x", out v.x);
            r.ReadProperty("y", out v.y);
            r.ReadProperty("z", out v.z);

            r.ReadEndObject();
        }
        catch(Exception e)
        {
            throw new ArgumentOutOfRangeException("fail to read Vector3 object.", e);
        }
    }

    public static void ReadProperty(this JsonTextReader r, string key, out Vector3 v)
    {
        v = new Vector3();

        if (r.TokenType == JsonToken.PropertyName &&
            r.Value   .Equals(key))
        {
            if (r.Read())
            {
                r.ReadObject(out v);
                return;
            }
        }

        // The message format is identical across every strict ReadProperty overload, so only the
        // key and position tell the types apart.
        throw new Exception (
            "JsonTextReaderExtMethod.ReadProperty(): No such property: "
                + key + " / "
                + r.LineNumber + " / "
                + r.LinePosition
            );
    }

    public static void ReadObject(this JsonTextReader r, out Vector3 v, Vector3 defaultValue)
    {
        v = defaultValue;

        // Non-object values fall back to the default here, just as in the Vector2 version.
        if (r.TokenType != JsonToken.StartObject)
        {
            r.Read();
            return;
        }

        r.Read();   // read StartObject

        try
        {
            r.ReadProperty("x", out v.x);
            r.ReadProperty("y", out v.y);
            r.ReadProperty("z", out v.z);
        }
        catch (Exception e)
        {
            v = defaultValue;

            Debug.LogWarning (
                "fail to read Vector3 object (default value is used): "
                + e
                );
        }

        r.ScanEndObject();
    }

    public static void ReadProperty(this JsonTextReader r, string key, out Vector3 v, Vector3 defaultValue)
    {
        v = defaultValue;

        if (r.TokenType == JsonToken.PropertyName &&
            r.Value   .Equals(key))
        {
            if (r.Read())
            {
                r.ReadObject(out v, defaultValue);
            }
        }
    }

    public static bool ScanProperty(this JsonTextReader r, string key, out Vector3 v)
    {
        v = new Vector3();

        if (!r.FindProperty(key)) return false;

        r.ReadProperty(key, out v);
        return true;
    }

    public static bool ScanProperty(this JsonTextReader r, string key, out Vector3 v, Vector3 defaultValue)
    {
        v = defaultValue;

        if (!r.FindProperty(key)) return false;

        r.ReadProperty(key, out v, defaultValue);
        return true;
    }

    // ------------------------------------------------------------------------
    // Vector4

    public static void ReadObject(this JsonTextReader r, out Vector4 v)
    {
        // Four components are read in x, y, z, w order.
        v = new Vector4();

        try
        {
            r.ReadStartObject();

            r.ReadProperty("x", out v.x);
            r.ReadProperty("y", out v.y);
            r.ReadProperty("z", out v.z);
            r.ReadProperty("w", out v.w);

            r.ReadEndObject();
        }
        catch(Exception e)
        {
            throw new ArgumentOutOfRangeException("fail to read Vector4 object.", e);
        }
    }

    public static void ReadProperty(this JsonTextReader r, string key, out Vector4 v)
    {
        v = new Vector4();

        if (r.TokenType == JsonToken.PropertyName &&
            r.Value   .Equals(key))
        {
            if (r.Read())
            {
                r.ReadObject(out v);
                return;
            }
        }

        throw new Exception (
            "JsonTextReaderExtMethod.ReadProperty(): No such property: "
                + key + " / "
                + r.LineNumber + " / "
                + r.LinePosition
            );
    }

    public static void ReadObject(this JsonTextReader r, out Vector4 v, Vector4 defaultValue)
    {
        v = defaultValue;

        if (r.TokenType != JsonToken.StartObject)
        {
            r.Read();
            return;
        }

        r.Read();   // read StartObject

        try
        {
            r.ReadProperty("x", out v.x);
            r.ReadProperty("y", out v.y);
            r.ReadProperty("z", out v.z);
            r.ReadProperty("w", out v.w);
        }
        catch (Exception e)
        {
            // Resets all four components so a partial read cannot leak into the result.
            v = defaultValue;

            Debug.LogWarning (
                "fail to read Vector4 object (default value is used): "
                + e
                );
        }

        r.ScanEndObject();
    }

    public static void ReadProperty(this JsonTextReader r, string key, out Vector4 v, Vector4 defaultValue)
    {
        v = defaultValue;

        if (r.TokenType == JsonToken.PropertyName &&
            r.Value   .Equals(key))
        {
            if (r.Read())
            {
                r.ReadObject(out v, defaultValue);
            }
        }
    }

    public static bool ScanProperty(this JsonTextReader r, string key, out Vector4 v)
    {
        v = new Vector4();

        if (!r.FindProperty(key)) return false;

        r.ReadProperty(key, out v);
        return true;
    }

    public static bool ScanProperty(this JsonTextReader r, string key, out Vector4 v, Vector4 defaultValue)
    {
        v = defaultValue;

        if (!r.FindProperty(key)) return false;

        r.ReadProperty(key, out v, defaultValue);
        return true;
    }

    // ------------------------------------------------------------------------
    // Quaternion

    public static void ReadObject(this JsonTextReader r, out Quaternion v)
    {
        // new Quaternion() has all four components at zero rather than being the identity
        // rotation, so a failed ScanProperty leaves a zero quaternion.
        v = new Quaternion();

        try
        {
            r.ReadStartObject();

            r.ReadProperty("x", out v.x);
            r.ReadProperty("y", out v.y);
            r.ReadProperty("z", out v.z);
            r.ReadProperty("w", out v.w);

            r.ReadEndObject();
        }
        catch(Exception e)
        {
            throw new ArgumentOutOfRangeException("fail to read Quaternion object.", e);
        }
    }

    public static void ReadProperty(this JsonTextReader r, string key, out Quaternion v)
    {
        v = new Quaternion();

        if (r.TokenType == JsonToken.PropertyName &&
            r.Value   .Equals(key))
        {
            if (r.Read())
            {
                r.ReadObject(out v);
                return;
            }
        }

        throw new Exception (
            "JsonTextReaderExtMethod.ReadProperty(): No such property: "
                + key + " / "
                + r.LineNumber + " / "
                + r.LinePosition
            );
    }

    public static void ReadObject(this JsonTextReader r, out Quaternion v, Quaternion defaultValue)
    {
        // Passing Quaternion.identity as defaultValue is the way to get a usable rotation when the
        // data is missing or malformed.
        v = defaultValue;

        if (r.TokenType != JsonToken.StartObject)
        {
            r.Read();
            return;
        }

        r.Read();   // read StartObject

        try
        {
            r.ReadProperty("x", out v.x);
            r.ReadProperty("y", out v.y);
            r.ReadProperty("z", out v.z);
            r.ReadProperty("w", out v.w);
        }
        catch (Exception e)
        {
            v = defaultValue;

            Debug.LogWarning (
                "fail to read Quaternion object (default value is used): "
                + e
                );
        }

        r.ScanEndObject();
    }

    public static void ReadProperty(this JsonTextReader r, string key, out Quaternion v, Quaternion defaultValue)
    {
        v = defaultValue;

        if (r.TokenType == JsonToken.PropertyName &&
            r.Value   .Equals(key))
        {
            if (r.Read())
            {
                r.ReadObject(out v, defaultValue);
            }
        }
    }

    public static bool ScanProperty(this JsonTextReader r, string key, out Quaternion v)
    {
        v = new Quaternion();

        if (!r.FindProperty(key)) return false;

        r.ReadProperty(key, out v);
        return true;
    }

    public static bool ScanProperty(this JsonTextReader r, string key, out Quaternion v, Quaternion defaultValue)
    {
        v = defaultValue;

        // Like the other default-taking Scan methods, this returns false only when FindProperty
        // fails.
        if (!r.FindProperty(key)) return false;

        r.ReadProperty(key, out v, defaultValue);
        return true;
    }

    // ------------------------------------------------------------------------
    // string array

    public static void ReadArray(this JsonTextReader r, string key, out List<string> v)
    {
        // The list is always non-null. A mismatched key or the end of input returns it empty
        // without throwing, unlike the strict vector ReadProperty.
        v = new List<string>();

        if (r.TokenType == JsonToken.PropertyName &&
            r.Value   .Equals(key))
        {
            if (r.Read())
            {
                try
                {
                    // Each element's token Value is turned into text with ToString, so numbers and
                    // booleans become their string form. A null element has no Value, and the
                    // resulting exception is rewrapped below.
                    r.BeginArray();

                    while (!r.EndArray())
                    {
                        v.Add (r.Value.ToString());

                        // Advances to the next element before EndArray is checked again. For
                        // example, ["a","b"] yields a list of "a" and "b".
                        r.Read();
                    }
                }
                catch (Exception e)
                {
                    throw new ArgumentOutOfRangeException("fail to read string list.", e);
                }
            }
        }
    }

    public static bool ScanArray(this JsonTextReader r, string key, out List<string> v)
    {
        if (!r.FindProperty(key))
        {
            // A new empty list is returned rather than null, so callers can iterate it without a
            // check.
            v = new List<string>();
            return false;
        }

        // ReadArray replaces v with its own list and repeats the key comparison on the current
        // token.
        r.ReadArray(key, out v);
        return true;
    }
}
}
