using System;
using DeviceBanking.DTO.Content;

namespace DeviceBanking.DTO
{
    /// <summary>
    /// Server reply to a UserInterfaceRequest; echoes its keys.
    /// </summary>
    public class UserInterfaceResponse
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
        /// If this response should redirect to another screen, this field will be non-null.
        /// </summary>
        public string Redirect { get; set; }

        /// <summary>
        /// If the prior request is to be replaced, this field contains the replacement.
        /// </summary>
        public Content.Screen Screen { get; set; }
    }
}
