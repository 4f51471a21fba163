/*
 * Declares attribute classes with no behaviour of their own; they only matter where something
 * reads them through reflection, and those with constructor arguments keep at most one value in a
 * read-only property. The view attributes derive from PathReferenceAttribute, which is therefore
 * left unsealed while every other class here is sealed.
 */
using System;

namespace MainProg.Properties {
    /// <summary>
    /// The argument names which parameter of the marked method or constructor holds the format
    /// string; only one may be placed on each target.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class StringFormatMethodAttribute : Attribute {
        public StringFormatMethodAttribute(string formatParameterName) {
            FormatParameterName = formatParameterName;
        }

        public string FormatParameterName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class InvokerParameterNameAttribute : Attribute {
    }

    /// <summary>
    /// The parameterless constructor chains to the bool one, so a bare [LocalizationRequired] means
    /// Required is true.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class LocalizationRequiredAttribute : Attribute {
        public LocalizationRequiredAttribute() : this(true) {
        }

        public LocalizationRequiredAttribute(bool required) {
            Required = required;
        }

        public bool Required { get; private set; }
    }

    /// <summary>
    /// The class is marked with itself, so BaseType here is typeof(Attribute); several may be
    /// stacked on one class since AllowMultiple is true.
    /// </summary>
    [BaseTypeRequired(typeof(Attribute))]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class BaseTypeRequiredAttribute : Attribute {
        public BaseTypeRequiredAttribute([NotNull] Type baseType) {
            BaseType = baseType;
        }

        /// <summary>
        /// The private setter fixes BaseType once the constructor has run.
        /// </summary>
        [NotNull]
        public Type BaseType { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class PureAttribute : Attribute {
    }

    /// <summary>
    /// Assembly-level and repeatable, so several location formats can be listed for one assembly;
    /// the same holds for the five format attributes that follow.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaMasterLocationFormatAttribute : Attribute {
        public AspMvcAreaMasterLocationFormatAttribute(string format) {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaPartialViewLocationFormatAttribute : Attribute {
        public AspMvcAreaPartialViewLocationFormatAttribute(string format) {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaViewLocationFormatAttribute : Attribute {
        public AspMvcAreaViewLocationFormatAttribute(string format) {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcMasterLocationFormatAttribute : Attribute {
        public AspMvcMasterLocationFormatAttribute(string format) {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcPartialViewLocationFormatAttribute : Attribute {
        public AspMvcPartialViewLocationFormatAttribute(string format) {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcViewLocationFormatAttribute : Attribute {
        public AspMvcViewLocationFormatAttribute(string format) {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcMasterAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute {
    }

    /// <summary>
    /// Deriving from PathReferenceAttribute lets anything that looks for path references also find
    /// this one; AspMvcViewAttribute does the same.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute {
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class AspMvcSupressViewErrorAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcDisplayTemplateAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcTemplateAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcViewAttribute : PathReferenceAttribute {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class AspMvcActionSelectorAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
    public sealed class RazorSectionAttribute : Attribute {
    }

    /// <summary>
    /// Like the other attributes without constructors, this is a plain marker whose presence is its
    /// only information.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class UsedImplicitlyAttribute : Attribute {
    }

    /// <summary>
    /// CanBeNull and NotNull accept the same targets, so either can be placed on any method,
    /// parameter, property, delegate or field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class CanBeNullAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class NotNullAttribute : Attribute {
    }

    /// <summary>
    /// Marks a parameter or method as a path; the view attributes above derive from it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public class PathReferenceAttribute : Attribute {
    }
}
