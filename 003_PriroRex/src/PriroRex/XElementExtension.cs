/*
 * Extension methods that find or create child elements of an XElement by name and attribute value,
 * using LINQ to XML. The lookups return null or false instead of throwing: no match, or a
 * candidate without the attribute, makes First throw, and the catch turns that into the empty
 * result. The shorter overloads only fill in defaults, exact match and case-sensitive, and pass
 * through to the full versions. LoadOrCreate builds on these lookups and appends a new child to
 * the container when nothing is found, so later calls find it.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace PriroRex
{
    public static class XElementExtension
    {
        public static XElement GetElementByAttributeValue(this XElement container, string elements, string attribute, string value)
        {
            return GetElementByAttributeValue(container, elements, attribute, value, false);
        }

        public static XElement GetElementByAttributeValue(this XElement container, string elements, string attribute, string value, bool ignorCase)
        {
            return GetElementByAttributeValue(container, elements, attribute, value, ignorCase, false);
        }

        /// <summary>
        /// Only the first matching direct child is returned, even if several share the value.
        /// </summary>
        public static XElement GetElementByAttributeValue(this XElement container, string elements, string attribute, string value, bool ignorCase, bool containsIsEnough)
        {
            if(container.Elements(elements) == null)
            {
                return null;
            }

            // A missing match, or any candidate checked before a match that lacks the attribute,
            // throws inside First and ends in the catch below.
            try
            {
                if (!containsIsEnough)
                {
                    if (!ignorCase)
                    {
                        return container.Elements(elements).First(x => (x.Attribute(attribute).Value == value));
                    }
                    else
                    {
                        // Case is ignored by upper-casing both sides, so "Room" and "ROOM" match.
                        return container.Elements(elements).First(x => (x.Attribute(attribute).Value.ToUpper() == value.ToUpper()));
                    }
                }
                else
                {
                    if (!ignorCase)
                    {
                        // With containsIsEnough, a substring match counts: value "Hall" matches an
                        // attribute "MainHall".
                        return container.Elements(elements).First(x => (x.Attribute(attribute).Value.Contains(value)));
                    }
                    else
                    {
                        return container.Elements(elements).First(x => (x.Attribute(attribute).Value.ToUpper().Contains(value.ToUpper())));
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Compares exactly and case-sensitively; First never yields null, so a match gives true
        /// and a failed search reaches the catch and gives false.
        /// </summary>
        public static bool DoesElementWithAttributeValueExist(this XElement container, string elements, string attribute, string value)
        {
            if (container.Elements(elements) == null)
            {
                return false;
            }

            try
            {
                return (container.Elements(elements).First(x => (x.Attribute(attribute).Value == value)) != null);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Matches by element name only and appends an empty element if there is none, so repeated
        /// calls return that same child.
        /// </summary>
        public static XElement LoadOrCreate(this XElement container, string element)
        {
            
            XElement result = container.Element(element);
            if (result == null)
            {
                result = new XElement(element);
                container.Add(result);
            }

            return result;
        }

        public static XElement LoadOrCreate(this XElement container, string element, string attribute, string value)
        {
            return LoadOrCreate(container, element, attribute, value, false);
        }

        public static XElement LoadOrCreate(this XElement container, string element, string attribute, string value, bool ignorCase)
        {
            return LoadOrCreate(container, element, attribute, value, ignorCase, false);
        }

        /// <summary>
        /// A new element is created with the name only; the searched attribute is not set on it
        /// here.
        /// </summary>
        public static XElement LoadOrCreate(this XElement container, string element, string attribute, string value, bool ignorCase, bool containsIsEnough)
        {
            XElement result = GetElementByAttributeValue(container, element, attribute, value, ignorCase, containsIsEnough);

            if (result == null)
            {
                result = new XElement(element);
                container.Add(result);
            }
            return result;
        }
    }   
}
