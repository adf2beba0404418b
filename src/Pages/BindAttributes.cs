using Microsoft.AspNetCore.Components;

namespace EvvoTia.Pages
{
    // Lets the pages write @bind-value on <select>, as they do on <input>.
    [BindElement("select", "value", "value", "onchange")]
    public static class BindAttributes
    {
    }
}
