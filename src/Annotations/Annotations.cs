/*
 * Declares attribute classes that only mark code or keep a constructor argument in a read-only
 * property, so that tools reading assembly metadata can learn which parameter holds a format
 * string, which members must not be null, which classes need a given base type, or which
 * assembly-level strings are view location formats. None of them runs any logic of its own;
 * whatever reads the metadata decides what they mean.
 */
using System;

namespace CalroVex.Mercury.GeneralUI.Annotations
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class StringFormatMethodAttribute : Attribute {
      /// <summary>
      /// The name is stored as given; nothing checks that the marked method really has a parameter
      /// of that name.
      /// </summary>
      public StringFormatMethodAttribute(string formatParameterName) => FormatParameterName = formatParameterName;

      public string FormatParameterName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class InvokerParameterNameAttribute : Attribute {
      public InvokerParameterNameAttribute() {}
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class LocalizationRequiredAttribute : Attribute {
      /// <summary>
      /// Chains to the bool constructor with true, so applying the attribute without arguments
      /// marks the target as needing localization.
      /// </summary>
      public LocalizationRequiredAttribute() : this(true) {}
      public LocalizationRequiredAttribute(bool required) => Required = required;

      public bool Required { get; private set; }
    }

    /// <summary>
    /// AllowMultiple lets a class name several required base types, and the attribute marks itself
    /// as usable only on classes deriving from Attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    [BaseTypeRequired(typeof(Attribute))]
    public sealed class BaseTypeRequiredAttribute : Attribute {
      /// <summary>
      /// A null argument is not rejected at runtime; the NotNull marks only record the expectation
      /// for tools.
      /// </summary>
      public BaseTypeRequiredAttribute([NotNull] Type baseType) => BaseType = baseType;

      [NotNull]
      public Type BaseType { get; private set; }
    }

    /// <summary>
    /// AllowMultiple is left at its default of false, so the attribute can appear once per
    /// parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute {}

    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class PureAttribute : Attribute {}

    /// <summary>
    /// Marks a parameter that must not be given null, or a member that never holds or returns it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class NotNullAttribute : Attribute {}

    /// <summary>
    /// Marks a parameter whose string value is a path to a file or folder. It is not sealed, so
    /// that the ASP.NET MVC area and view attributes can derive from it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class PathReferenceAttribute : Attribute {
      public PathReferenceAttribute() {}
    }

    // ASP.NET MVC attributes

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaMasterLocationFormatAttribute : Attribute {
      /// <summary>
      /// The format argument is dropped by the constructor, so the attribute has no runtime state;
      /// its meaning lies only in its presence and its argument in assembly metadata, and
      /// AllowMultiple lets an assembly list several formats.
      /// </summary>
      public AspMvcAreaMasterLocationFormatAttribute(string format) {}
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaPartialViewLocationFormatAttribute : Attribute {
      public AspMvcAreaPartialViewLocationFormatAttribute(string format) {}
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaViewLocationFormatAttribute : Attribute {
      public AspMvcAreaViewLocationFormatAttribute(string format) {}
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcMasterLocationFormatAttribute : Attribute {
      public AspMvcMasterLocationFormatAttribute(string format) {}
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcPartialViewLocationFormatAttribute : Attribute {
      public AspMvcPartialViewLocationFormatAttribute(string format) {}
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcViewLocationFormatAttribute : Attribute {
      public AspMvcViewLocationFormatAttribute(string format) {}
    }
}
