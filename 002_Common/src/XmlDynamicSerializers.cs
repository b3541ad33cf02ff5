/*
 * Caches one XmlSerializer per root type. Add builds it with overrides that map each listed
 * subtype to an XML element, and Get returns the cached serializer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Common
{
    //statikus szótár, amelyben a típusonként
    //létrehozott XmlSerializer objektumok tárolódnak
    public class XmlDynamicSerializers
    {
        private static Dictionary<Type, XmlSerializer> _serializers = new Dictionary<Type, XmlSerializer>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Add<T>(List<Type> listSubtypes)
        {
            XmlAttributeOverrides xmlOverrides = new XmlAttributeOverrides();
            XmlAttributes attribs = new XmlAttributes();

            foreach (Type listSubType in listSubtypes)
            {
                // The element name is the subtype's full name, e.g.
                // Common.MVVM.ViewModels.SomeModel1.
                attribs.XmlElements.Add(new XmlElementAttribute(listSubType.ToString(), listSubType));
            }

            // The overrides apply to the member of T whose name is typeof(T).ToString().
            xmlOverrides.Add(typeof(T), typeof(T).ToString(), attribs);

            // Dictionary.Add throws if a serializer for T is already cached, so each T can be
            // added once.
            _serializers.Add(typeof(T), new XmlSerializer(typeof(T), xmlOverrides));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlSerializer Get<T>()
        {
            XmlSerializer ret = null;
            // An unregistered type gives null.
            _serializers.TryGetValue(typeof(T), out ret);
            return ret;
        }
    }
}
