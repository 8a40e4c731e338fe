/*
 * Adds named-placeholder string formatting. Braced names refer to a field or property of a source
 * object; each is rewritten to a positional index and its value collected in order, then the
 * rewritten text goes to string.Format. GetPropValue does the reflection lookup, trying a public
 * field first and then a public property.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Tanks {
	public static class SystemExtendor {

	    public static string FormatWith(this string format, object source) {
	        return FormatWith(format, null, source);
	    }     

	    public static string FormatWith(this string format, IFormatProvider provider, object source) {
	        if (format == null)
	            throw new ArgumentNullException("format");        

	        // Matches opening braces, a name of word characters, dots or brackets, an optional
	        // ":format", and closing braces; "{tierMin:D2}" captures property tierMin and format
	        // ":D2".
	        Regex placeholder = new Regex(@"(?<start>\{)+(?<property>[\w\.\[\]]+)(?<format>:[^}]+)?(?<end>\})+",                RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

	        List<object> values = new List<object>();
	        string rewrittenFormat = placeholder.Replace(format, delegate(Match m) {
	            Group startGroup = m.Groups["start"];
	            Group propertyGroup = m.Groups["property"];
	            Group formatGroup = m.Groups["format"];
	            Group endGroup = m.Groups["end"];
	        
	            // The name "0" stands for the source object itself.
	            values.Add((propertyGroup.Value == "0")?source:GetPropValue(source, propertyGroup.Value));
	            // Brace counts are kept, so "{a} and {b}" becomes "{0} and {1}", and doubled
	            // braces stay escaped.
	            return new string('{', startGroup.Captures.Count) + (values.Count - 1) + formatGroup.Value + new string('}', endGroup.Captures.Count);
	        });
        
	        return string.Format(provider, rewrittenFormat, values.ToArray());
	    }

	    
	    public static object GetPropValue(object src, string propName) {
	    	// The whole name is looked up as one member, so dotted or bracketed names are not
	    	// followed as paths.
	    	var field = src.GetType().GetField(propName);
	    	if(field != null) return field.GetValue(src);
	        return src.GetType().GetProperty(propName).GetValue(src, null);
	    }

	}
}
