// Stand-in for ComponentOne's WPF and reporting libraries, which no package registry serves.
// QuasaNor names these namespaces only in using directives, so each is declared here with nothing
// of its own: a namespace is seen in another assembly only when it holds a type, hence the markers.
namespace C1.WPF { internal static class NamespaceMarker { } }
namespace C1.WPF.Core { internal static class NamespaceMarker { } }
namespace C1.WPF.Preview { internal static class NamespaceMarker { } }
namespace C1.WPF.SpellChecker { internal static class NamespaceMarker { } }
namespace C1.WPF.RichTextBox.Print { internal static class NamespaceMarker { } }
namespace C1.C1Report { internal static class NamespaceMarker { } }
namespace C1.C1Report.Schema { internal static class NamespaceMarker { } }
namespace C1.Document { internal static class NamespaceMarker { } }
