/*
 * Marker attributes for properties and fields, a converter attribute that holds a converter type,
 * and two ILogConverter implementations that turn a dictionary or a list into newline-separated
 * text. The marker attributes carry no data, so only their presence on a member matters. Each
 * converter returns the literal text "null" for a null input rather than an empty string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;

namespace ZenreVex.Common
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class InitialAttribute : Attribute
    {
        public InitialAttribute()
        {

        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class FinalAttribute : Attribute
    {
        public FinalAttribute()
        {

        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DynamicAttribute : Attribute
    {
        public DynamicAttribute()
        {

        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class LogIgnoreAttribute : Attribute
    {
        public LogIgnoreAttribute()
        {

        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DescriptionIgnoreAttribute : Attribute
    {
        public DescriptionIgnoreAttribute()
        {

        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class CompareIgnoreAttribute : Attribute
    {
        public CompareIgnoreAttribute()
        {

        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ConverterAttribute : Attribute
    {
        /// <summary>
        /// Holds whatever Type the constructor receives; nothing here checks that it implements
        /// ILogConverter.
        /// </summary>
        public Type ConverterType { get; set; }

        public ConverterAttribute(Type converterType)
        {
            ConverterType = converterType;
        }
    }

    public class DictionaryLogConverter<TKey, TValue> : ILogConverter
    {
        public string Convert(object obj)
        {
            if (obj == null)
                return "null";

            // Each entry is formatted as "key: value" followed by a newline, and AggregateToStr
            // joins these pieces into one string.
            return obj.Cast<Dictionary<TKey, TValue>>().AggregateToStr(x => x.Key.ToString() + ": " + x.Value.ToString() + "\n");
        }
    }

    public class ListLogConverter : ILogConverter
    {
        public string Convert(object obj)
        {
            if (obj == null)
                return "null";

            // Starts as null rather than an empty string, so it stays null when the list has no
            // items and the "empty" branch below can detect that.
            string result = null;

            foreach (var item in obj.Cast<IList>())
            {
                // Concatenating onto null treats null as empty, so items 1 and 2 build "1\n2\n".
                result += item.ToString() + "\n";
            }

            if (result == null)
                return "empty";

            // The text passed to CutLastChar always ends with the newline added after the last
            // item.
            return result.CutLastChar();
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class UndoRedoTestIgnoreAttribute : Attribute
    {

    }
}
