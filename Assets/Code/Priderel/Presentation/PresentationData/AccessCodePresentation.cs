/*
 * Display data for an access code. The constructor only passes the code to EntityPresentation and
 * leaves every field below for the caller to fill.
 */
using System;
using Priderel.Core;

namespace Priderel.Presentation.PresentationData
{
    public class AccessCodePresentation : EntityPresentation
    {
        public AccessCodePresentation(AccessCode accessCode) : base(accessCode)
        {
        }
        
        public string Visibility { get; set; }
        public string ImageName;
        public string Name;
        public string InitialMessage;
        public string CompletedMessage;
        public DateTime? ExpiresAt;
        public string ShareUrl { get; set; }
    }
}
