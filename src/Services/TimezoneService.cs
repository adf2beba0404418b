using Microsoft.JSInterop;

namespace EvvoTia.Services
{
    public sealed class TimezoneService
    {
        private readonly IJSRuntime _jSRuntime;
        private int? _timezoneOffSetInMins;
        public TimezoneService(IJSRuntime jSRuntime)
        {
            _jSRuntime = jSRuntime;
        }


        public async Task<DateTime> GetLocalDateTime(DateTime dateTime)
        {
            if (_timezoneOffSetInMins == null)
            {
                var timezoneOffsetInMins = await _jSRuntime.InvokeAsync<int>(identifier: "getTimezoneOffset");
                _timezoneOffSetInMins = timezoneOffsetInMins;
            }
            //AddMinutes automatically does correct hour shifts
            return dateTime.AddMinutes(-1 * _timezoneOffSetInMins.Value);
        }
    }
}
