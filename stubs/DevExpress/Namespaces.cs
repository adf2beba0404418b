// Stands in for DevExpress namespaces that the project's files import without naming a type from them.
namespace DevExpress.Office.Model { internal static class NamespaceAnchor { } }
namespace DevExpress.Office.Internal.Rendering.Primitives { internal static class NamespaceAnchor { } }
namespace DevExpress.Utils.CommonDialogs.Internal { internal static class NamespaceAnchor { } }
namespace DevExpress.XtraEditors { internal static class NamespaceAnchor { } }
