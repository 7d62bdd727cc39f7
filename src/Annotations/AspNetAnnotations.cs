#pragma warning disable 1591

using System;

namespace CalroVex.Mercury.GeneralUI.Annotations
{
    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter or method refers to an MVC action.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcActionAttribute : Attribute {
        /// <summary>
        /// The parameterless form leaves AnonymousProperty unset, so it reads as null despite its
        /// NotNull marking.
        /// </summary>
        public AspMvcActionAttribute() {
        }

        /// <summary>
        /// The string names the action explicitly, for use when it cannot be taken from the
        /// annotated parameter or method.
        /// </summary>
        public AspMvcActionAttribute([NotNull] string anonymousProperty) {
            AnonymousProperty = anonymousProperty;
        }

        /// <summary>
        /// Set only through the constructor; the private setter keeps the attribute fixed once it
        /// is applied.
        /// </summary>
        [NotNull] public string AnonymousProperty { get; private set; }

    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC area.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcAreaAttribute : PathReferenceAttribute {
        /// <summary>
        /// Derives from PathReferenceAttribute, so the area is also treated as a path reference.
        /// </summary>
        public AspMvcAreaAttribute() {
        }

        /// <summary>
        /// The string names the area explicitly instead of taking it from the annotated parameter.
        /// </summary>
        public AspMvcAreaAttribute([NotNull] string anonymousProperty) {
            AnonymousProperty = anonymousProperty;
        }

        [NotNull] public string AnonymousProperty { get; private set; }
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter or method refers to an MVC controller.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcControllerAttribute : Attribute {
        /// <summary>
        /// The parameterless form leaves AnonymousProperty unset, so it reads as null.
        /// </summary>
        public AspMvcControllerAttribute() {
        }

        /// <summary>
        /// The string names the controller explicitly instead of taking it from the annotated
        /// parameter or method.
        /// </summary>
        public AspMvcControllerAttribute([NotNull] string anonymousProperty) {
            AnonymousProperty = anonymousProperty;
        }

        [NotNull] public string AnonymousProperty { get; private set; }
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC master page.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcMasterAttribute : Attribute {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC model type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter or method refers to an MVC partial view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Allows disabling inspections for MVC views within a class or a method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class AspMvcSupressViewErrorAttribute : Attribute {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC display template.
    /// Use this attribute for custom wrappers similar to <c>System.ComponentModel.DataAnnotations.UIHintAttribute(System.String)</c>.
    /// </summary>
    /// <example><code>
    /// public ActionResult Foo([AspMvcDisplayTemplate] string template)
    /// </code></example>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcDisplayTemplateAttribute : Attribute {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC editor template.
    /// Use this attribute for custom wrappers similar to <c>System.ComponentModel.DataAnnotations.UIHintAttribute(System.String)</c>.
    /// </summary>
    /// <example><code>
    /// public ActionResult Foo([AspMvcEditorTemplate] string template)
    /// </code></example>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC template.
    /// Use this attribute for custom wrappers similar to <c>System.ComponentModel.DataAnnotations.UIHintAttribute(System.String)</c>.
    /// </summary>
    /// <example><code>
    /// public ActionResult Foo([AspMvcTemplate] string template)
    /// </code></example>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcTemplateAttribute : Attribute {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC view.
    /// Use this attribute for custom wrappers similar to <c>System.Web.Mvc.Controller.View(String, String)</c>.
    /// </summary>
    /// <example><code>
    /// public ActionResult Foo([AspMvcView] string partialView)
    /// </code></example>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcViewAttribute : PathReferenceAttribute {
    }

    /// <summary>
    /// ASP.NET MVC attribute. When applied to a parameter of an attribute,
    /// indicates that this parameter is an MVC action name
    /// </summary>
    /// <example><code>
    /// [ActionName("Foo")]
    /// public ActionResult Login(string returnUrl) {
    ///   ViewBag.ReturnUrl = Url.Action("Foo"); // OK
    ///   return RedirectToAction("Bar"); // Error: Cannot resolve action
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class AspMvcActionSelectorAttribute : Attribute {
    }

    /// <summary>
    /// Inherited = true lets overriding members keep the marking.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, Inherited = true)]
    public sealed class HtmlElementAttributesAttribute : Attribute {
        /// <summary>
        /// With this constructor Name stays null, so no particular element is tied to the marking.
        /// </summary>
        public HtmlElementAttributesAttribute() {
        }

        /// <summary>
        /// Name picks the HTML element whose attributes the annotated value supplies.
        /// </summary>
        public HtmlElementAttributesAttribute([NotNull] string name) {
            Name = name;
        }

        [NotNull] public string Name { get; private set; }
    }

    /// <summary>
    /// Name is required here; there is no parameterless constructor, unlike
    /// HtmlElementAttributesAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, Inherited = true)]
    public sealed class HtmlAttributeValueAttribute : Attribute {
        // ReSharper disable once NotNullMemberIsNotInitialized - cannot apply attribute to this member due to recursion
        public HtmlAttributeValueAttribute([NotNull] string name) {
            Name = name;
        }

        [NotNull] public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
    public sealed class RazorSectionAttribute : Attribute {
    }
}
