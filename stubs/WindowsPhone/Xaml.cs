// 替身：Silverlight 的 XAML 解析器。
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace System.Windows
{
    static class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        internal static XElement Load(Assembly assembly, string path)
        {
            using (Stream s = assembly.GetManifestResourceStream(path)) return XElement.Load(s);
        }

        /// <summary>把 e 建到 target（null 时新建）上；component 收事件和名字，data 供 {Binding}</summary>
        internal static object Build(XElement e, object target, object component, object data)
        {
            if (target == null && e.Name.LocalName == "DataTemplate") return new DataTemplate { Xml = e.Elements().First(), Owner = component };
            // Types are matched by class name alone within this assembly, ignoring XML namespaces,
            // which the Silverlight parser uses to resolve them.
            object obj = target ?? Activator.CreateInstance(typeof(XamlLoader).Assembly.GetTypes().First(t => t.Name == e.Name.LocalName));
            Type type = obj.GetType();
            foreach (XAttribute a in e.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (a.Name == X + "Name") ((FrameworkElement)component).Names[((FrameworkElement)obj).Name = a.Value] = obj;
                if (a.Name.Namespace == X) continue;
                EventInfo ev = type.GetEvent(a.Name.LocalName);
                if (ev != null)
                {
                    ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, component, a.Value));
                    continue;
                }
                PropertyInfo p = type.GetProperty(a.Name.LocalName);
                object value = a.Value;
                // The bound value is read once while building and never refreshed, unlike
                // Silverlight bindings, which follow change notifications.
                if (a.Value.StartsWith("{Binding ")) value = data.GetType().GetProperty(a.Value.Substring(9).TrimEnd('}')).GetValue(data, null);
                else if (p.PropertyType.IsEnum) value = Enum.Parse(p.PropertyType, a.Value);
                else if (p.PropertyType != typeof(object)) value = Convert.ChangeType(a.Value, p.PropertyType);
                p.SetValue(obj, value, null);
            }
            foreach (XElement c in e.Elements())
            {
                string name = c.Name.LocalName;
                if (!name.Contains("."))
                {
                    object child = Build(c, null, component, data);
                    if (obj is ApplicationBar) ((ApplicationBar)obj).Buttons.Add((ApplicationBarIconButton)child);
                    else ((FrameworkElement)obj).Children.Add((FrameworkElement)child);
                }
                else if (name.EndsWith(".Resources"))
                {
                    foreach (XElement r in c.Elements()) ((FrameworkElement)obj).Resources[r.Attribute(X + "Key").Value] = Build(r, null, component, data);
                }
                else type.GetProperty(name.Substring(name.IndexOf('.') + 1)).SetValue(obj, Build(c.Elements().First(), null, component, data), null);
            }
            return obj;
        }
    }
}
