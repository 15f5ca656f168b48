// Stand-in for the maker's application framework: rules engine, resource data and exception display
// (Torderel.Framework.Interface).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace Torderel.Framework.Interface
{
    public interface IRulesEngine
    {
        void AddTarget(object target);
        void RemoveTarget(object target);
    }

    /// <summary>Applies the rules added for a type to each target of that type, at once and whenever the target
    /// reports a changed property.</summary>
    public class RulesEngine : IRulesEngine
    {
        private readonly List<KeyValuePair<Type, Action<object>>> _rules = new List<KeyValuePair<Type, Action<object>>>();
        private readonly List<object> _targets = new List<object>();

        public void AddRule<T>(Action<T> rule)
        {
            _rules.Add(new KeyValuePair<Type, Action<object>>(typeof(T), target => rule((T)target)));
        }

        public void AddTarget(object target)
        {
            _targets.Add(target);
            INotifyPropertyChanged notifying = target as INotifyPropertyChanged;
            if (notifying != null)
            {
                notifying.PropertyChanged += OnTargetChanged;
            }
            Apply(target);
        }

        public void RemoveTarget(object target)
        {
            _targets.Remove(target);
            INotifyPropertyChanged notifying = target as INotifyPropertyChanged;
            if (notifying != null)
            {
                notifying.PropertyChanged -= OnTargetChanged;
            }
        }

        private void OnTargetChanged(object sender, PropertyChangedEventArgs e)
        {
            Apply(sender);
        }

        private void Apply(object target)
        {
            foreach (KeyValuePair<Type, Action<object>> rule in _rules.Where(r => r.Key.IsInstanceOfType(target)).ToList())
            {
                rule.Value(target);
            }
        }
    }

    /// <summary>Reads values from the resource sets (compiled .resources) embedded in the loaded assemblies.</summary>
    public static class ResourceDataManager
    {
        private static readonly Dictionary<string, ResourceManager> Managers = new Dictionary<string, ResourceManager>();

        public static T Get<T>(string key, string resourceSet)
        {
            ResourceManager manager;
            if (!Managers.TryGetValue(resourceSet, out manager))
            {
                Assembly assembly = AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(a => !a.IsDynamic && a.GetManifestResourceNames().Contains(resourceSet + ".resources"));
                manager = assembly == null ? null : new ResourceManager(resourceSet, assembly);
                Managers[resourceSet] = manager;
            }
            return manager == null ? default(T) : (T)manager.GetObject(key);
        }
    }

    public static class ExceptionInfo
    {
        /// <summary>Shows the exception's message and details to the user.</summary>
        public static void ShowException(string caption, Exception exception)
        {
            Console.Error.WriteLine(caption + ": " + exception);
            MessageBox.Show(exception.Message + System.Environment.NewLine + System.Environment.NewLine + exception, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
