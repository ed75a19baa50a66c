// A small working replacement for XML-RPC.NET (CookComputing.XmlRpc), which no package registry
// serves here. It holds only the members this program calls, written from those callers: proxies
// made by XmlRpcProxyGen.Create<T>() send real XML-RPC requests over HTTP and parse the answers.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Xml;

namespace CookComputing.XmlRpc
{
    public enum MappingAction
    {
        Error,
        Ignore
    }

    /// <summary>
    /// On a member (or class): Ignore lets a null member be left out of a request and a missing
    /// member be left unset in an answer; Error, the default, makes either an error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field)]
    public class XmlRpcMissingMappingAttribute : Attribute
    {
        public XmlRpcMissingMappingAttribute(MappingAction action)
        {
            Action = action;
        }

        public MappingAction Action { get; private set; }
    }

    /// <summary>
    /// Names the remote method an interface method calls.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class XmlRpcMethodAttribute : Attribute
    {
        public XmlRpcMethodAttribute(string method)
        {
            Method = method;
        }

        public string Method { get; private set; }
    }

    /// <summary>
    /// An XML-RPC struct: member name to value.
    /// </summary>
    public class XmlRpcStruct : Hashtable
    {
    }

    /// <summary>
    /// Holds only Url and KeepAlive, whereas the library's IXmlRpcProxy also has settings such as
    /// Timeout, Credentials, Proxy and UserAgent, so none of those can be set on a request made
    /// through this stub.
    /// </summary>
    public interface IXmlRpcProxy
    {
        string Url { get; set; }
        bool KeepAlive { get; set; }
    }

    [Serializable]
    public class XmlRpcFaultException : Exception
    {
        public XmlRpcFaultException(int faultCode, string faultString)
            : base(faultString)
        {
            FaultCode = faultCode;
            FaultString = faultString;
        }

        public int FaultCode { get; private set; }
        public string FaultString { get; private set; }
    }

    /// <summary>
    /// A value that does not map onto the type it is written from or read into.
    /// </summary>
    [Serializable]
    public class XmlRpcMappingException : Exception
    {
        public XmlRpcMappingException(string message)
            : base(message)
        {
        }
    }

    public static class XmlRpcProxyGen
    {
        public static T Create<T>()
        {
            // Builds a remoting transparent proxy over XmlRpcProxy, rather than a generated class
            // as the library does; every interface call, including the IXmlRpcProxy property
            // accessors, goes through Invoke.
            return (T)new XmlRpcProxy(typeof(T)).GetTransparentProxy();
        }
    }

    internal class XmlRpcProxy : RealProxy, IXmlRpcProxy
    {
        public XmlRpcProxy(Type type)
            : base(type)
        {
            KeepAlive = true;
        }

        /// <summary>
        /// Url starts null here and is set only through the proxy. The library can also take a
        /// default address from an XmlRpcUrl attribute on the interface, which this stub does not
        /// define.
        /// </summary>
        public string Url { get; set; }
        public bool KeepAlive { get; set; }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            try
            {
                object result;
                if (method.DeclaringType == typeof(IXmlRpcProxy))
                {
                    result = method.Name.StartsWith("get_")
                        ? typeof(XmlRpcProxy).GetProperty(method.Name.Substring(4)).GetValue(this, null)
                        : null;
                    if (method.Name.StartsWith("set_"))
                        typeof(XmlRpcProxy).GetProperty(method.Name.Substring(4)).SetValue(this, call.Args[0], null);
                }
                else
                {
                    var attr = (XmlRpcMethodAttribute)Attribute.GetCustomAttribute(method, typeof(XmlRpcMethodAttribute));
                    string answer = Post(XmlRpcSerializer.Request(attr == null ? method.Name : attr.Method, call.Args));
                    result = XmlRpcSerializer.Response(answer, method.ReturnType);
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
            catch (Exception ex)
            {
                return new ReturnMessage(ex, call);
            }
        }

        private string Post(string request)
        {
            var web = (HttpWebRequest)WebRequest.Create(Url);
            web.Method = "POST";
            web.ContentType = "text/xml";
            web.KeepAlive = KeepAlive;
            byte[] bytes = Encoding.UTF8.GetBytes(request);
            web.ContentLength = bytes.Length;
            using (Stream stream = web.GetRequestStream())
                stream.Write(bytes, 0, bytes.Length);
            using (WebResponse response = web.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }

    internal static class XmlRpcSerializer
    {
        internal static string Request(string method, object[] args)
        {
            var stream = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                w.WriteStartElement("methodCall");
                w.WriteElementString("methodName", method);
                w.WriteStartElement("params");
                foreach (object arg in args)
                {
                    w.WriteStartElement("param");
                    WriteValue(w, arg);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
                w.WriteEndElement();
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static void WriteValue(XmlWriter w, object value)
        {
            if (value == null)
                throw new XmlRpcMappingException("null cannot be sent as an XML-RPC value");
            w.WriteStartElement("value");
            if (value is string)
                w.WriteElementString("string", (string)value);
            else if (value is int)
                w.WriteElementString("i4", ((int)value).ToString(CultureInfo.InvariantCulture));
            else if (value is bool)
                w.WriteElementString("boolean", (bool)value ? "1" : "0");
            else if (value is double)
                w.WriteElementString("double", ((double)value).ToString("R", CultureInfo.InvariantCulture));
            else if (value is DateTime)
                w.WriteElementString("dateTime.iso8601", ((DateTime)value).ToString("yyyyMMdd'T'HH':'mm':'ss", CultureInfo.InvariantCulture));
            else if (value is byte[])
                w.WriteElementString("base64", Convert.ToBase64String((byte[])value));
            else if (value is IDictionary)
            {
                w.WriteStartElement("struct");
                foreach (DictionaryEntry entry in (IDictionary)value)
                    WriteMember(w, entry.Key.ToString(), entry.Value);
                w.WriteEndElement();
            }
            else if (value is Array)
            {
                w.WriteStartElement("array");
                w.WriteStartElement("data");
                foreach (object item in (Array)value)
                    WriteValue(w, item);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            else
            {
                w.WriteStartElement("struct");
                foreach (MemberInfo member in Members(value.GetType()))
                {
                    object memberValue = member is PropertyInfo ? ((PropertyInfo)member).GetValue(value, null) : ((FieldInfo)member).GetValue(value);
                    if (memberValue == null)
                    {
                        if (Action(member) == MappingAction.Ignore)
                            continue;
                        throw new XmlRpcMappingException(string.Format("member {0} of {1} is null", member.Name, value.GetType().Name));
                    }
                    WriteMember(w, member.Name, memberValue);
                }
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        private static void WriteMember(XmlWriter w, string name, object value)
        {
            w.WriteStartElement("member");
            w.WriteElementString("name", name);
            WriteValue(w, value);
            w.WriteEndElement();
        }

        private static MemberInfo[] Members(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0).Cast<MemberInfo>()
                .Concat(type.GetFields(BindingFlags.Public | BindingFlags.Instance)).ToArray();
        }

        private static MappingAction Action(MemberInfo member)
        {
            var attr = (XmlRpcMissingMappingAttribute)Attribute.GetCustomAttribute(member, typeof(XmlRpcMissingMappingAttribute))
                ?? (XmlRpcMissingMappingAttribute)Attribute.GetCustomAttribute(member.DeclaringType, typeof(XmlRpcMissingMappingAttribute));
            return attr == null ? MappingAction.Error : attr.Action;
        }

        internal static object Response(string xml, Type returnType)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlNode fault = doc.SelectSingleNode("/methodResponse/fault/value");
            if (fault != null)
            {
                var f = (XmlRpcStruct)ReadValue(fault, typeof(XmlRpcStruct));
                throw new XmlRpcFaultException(Convert.ToInt32(f["faultCode"], CultureInfo.InvariantCulture), Convert.ToString(f["faultString"], CultureInfo.InvariantCulture));
            }
            XmlNode value = doc.SelectSingleNode("/methodResponse/params/param/value");
            if (value == null)
                throw new XmlRpcMappingException("the answer holds no value");
            return returnType == typeof(void) ? null : ReadValue(value, returnType);
        }

        /// <summary>
        /// Reads a value element into the type asked for; object, Hashtable and XmlRpcStruct take
        /// whatever the value is.
        /// </summary>
        internal static object ReadValue(XmlNode value, Type type)
        {
            XmlElement typed = value.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            string kind = typed == null ? "string" : typed.Name;
            string text = typed == null ? value.InnerText : typed.InnerText;
            switch (kind)
            {
                case "struct":
                    if (type == typeof(object) || typeof(Hashtable).IsAssignableFrom(type))
                    {
                        var result = new XmlRpcStruct();
                        foreach (XmlElement member in typed.SelectNodes("member"))
                            result[member["name"].InnerText] = ReadValue(member["value"], typeof(object));
                        return result;
                    }
                    return ReadStruct(typed, type);
                case "array":
                    Type element = type.IsArray ? type.GetElementType() : typeof(object);
                    if (!type.IsArray && type != typeof(object))
                        throw new XmlRpcMappingException("an array cannot be read into " + type.Name);
                    XmlNodeList items = typed.SelectNodes("data/value");
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        array.SetValue(ReadValue(items[i], element), i);
                    return array;
                case "base64":
                    return Scalar(Convert.FromBase64String(text), type);
                case "i4":
                case "int":
                    return Scalar(int.Parse(text, CultureInfo.InvariantCulture), type);
                case "double":
                    return Scalar(double.Parse(text, CultureInfo.InvariantCulture), type);
                case "boolean":
                    return Scalar(text.Trim() == "1", type);
                case "dateTime.iso8601":
                    return Scalar(DateTime.ParseExact(text, "yyyyMMdd'T'HH':'mm':'ss", CultureInfo.InvariantCulture), type);
                case "string":
                    return Scalar(text, type);
                default:
                    throw new XmlRpcMappingException("unknown XML-RPC type " + kind);
            }
        }

        private static object Scalar(object value, Type type)
        {
            if (type == typeof(object) || type.IsInstanceOfType(value))
                return value;
            if (value is byte[])
                throw new XmlRpcMappingException("base64 cannot be read into " + type.Name);
            try
            {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException)
            {
                throw new XmlRpcMappingException(string.Format("{0} cannot be read into {1}", value, type.Name));
            }
        }

        private static object ReadStruct(XmlElement xml, Type type)
        {
            object result = Activator.CreateInstance(type);
            var values = xml.SelectNodes("member").OfType<XmlElement>().ToDictionary(m => m["name"].InnerText, m => (XmlNode)m["value"]);
            foreach (MemberInfo member in Members(type))
            {
                var property = member as PropertyInfo;
                if (property != null && !property.CanWrite)
                    continue;
                XmlNode value;
                if (!values.TryGetValue(member.Name, out value))
                {
                    if (Action(member) == MappingAction.Ignore)
                        continue;
                    throw new XmlRpcMappingException(string.Format("the answer lacks member {0} of {1}", member.Name, type.Name));
                }
                if (property != null)
                    property.SetValue(result, ReadValue(value, property.PropertyType), null);
                else
                    ((FieldInfo)member).SetValue(result, ReadValue(value, ((FieldInfo)member).FieldType));
            }
            return result;
        }
    }
}
