/*
 * Declares delegate types for creating wrappers and for converting values to and from JSON, plus a
 * context enum and a struct of member metadata.
 */
using System;
using System.Reflection;


namespace LitJson
{
    public delegate IJsonWrapper WrapperFactory ();

    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
    public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
    /// <summary>
    /// Untyped internal counterparts of the generic importer and exporter delegates above, working
    /// on object instead of type parameters.
    /// </summary>
    delegate object ImporterFunc (object input);
    delegate void ExporterFunc (object obj, JsonWriter writer);

    internal enum Condition{
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }

    /// <summary>
    /// Info holds the member itself, and Type holds the member's value type.
    /// </summary>
    struct PropertyMetadata {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }
}
