namespace AndroidMobileBanking
{
    /// <summary>
    /// convenience class to mimic existing style of resource access
    /// </summary>
    public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
    {
    }
}
