using System.Net.Http.Json;
using System.Windows.Forms;
using EvvoTia.Repositories;
using EvvoTia.Services;
using EvvoTia.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.QuickGrid;
using EvvoTia;

namespace EvvoTia
{
    public class _Imports
    {
        protected void Execute(){}
    }
}
