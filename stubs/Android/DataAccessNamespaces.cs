// Stand-in for the Android platform: the namespaces that DataAccess imports. The full
// platform surface the app uses lives in the other files of this folder.
namespace Android.Content { public abstract class Context { } }
namespace Android.OS { public class Bundle { } }
namespace Android.Views { public class View { } }
namespace Android.Widget { public class TextView : Android.Views.View { } }
namespace Android.Runtime { public interface IJavaObject { } }
namespace Android.Graphics { public class Bitmap { } }
namespace Java.Lang { public class Object { } }
namespace _Microsoft.Android.Resource.Designer { public class Resource { } }
