using System;
using System.Collections.Generic;

namespace DeviceBanking.DTO
{
    /// <summary>
    /// Sent when a button is pressed on a server-driven screen.
    /// </summary>
    public class UserInterfaceRequest
    {
        /// <summary>
        /// A unique identifier of the request
        /// </summary>
        public Guid MessageKey { get; set; }

        /// <summary>
        /// A unique identifier for each interactive screen, which may span multiple interfaces.
        /// </summary>
        public Guid ScreenKey { get; set; }

        /// <summary>
        /// Plain integer with no defined encoding here; comparisons are numeric.
        /// </summary>
        public int ClientVersion { get; set; }

        public string ScreenName { get; set; }

        /// <summary>
        /// The name of the button that triggered this request, which must be one of the Control.Name values of a Button control on the screen.
        /// </summary>
        public string ButtonName { get; set; }

        /// <summary>
        /// The requesting user interface's input values, by control name.
        /// </summary>
        public Dictionary<string, string> Inputs { get; set; }
    }
}
