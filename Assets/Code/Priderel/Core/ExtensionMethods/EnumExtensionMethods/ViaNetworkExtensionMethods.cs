/*
 * Classifies ViaNetwork values into two overlapping option sets that share the three concrete
 * networks.
 */
using System.Collections.Generic;
using System.Linq;

namespace Priderel.Core.ExtensionMethods.EnumExtensionMethods
{
   public static class ViaNetworkExtensionMethods
   {
      public static bool IsMessagingOption(this ViaNetwork viaNetwork)
      {
        // None counts as a messaging choice but All does not.
        return new List<ViaNetwork> { ViaNetwork.Email, ViaNetwork.Twitter, ViaNetwork.Facebook, ViaNetwork.None }.Contains(viaNetwork);
      }
      
      public static bool IsEchoingOption(this ViaNetwork viaNetwork)
      {
        // The reverse of the messaging set: All is allowed and None is not.
        return new List<ViaNetwork> { ViaNetwork.Email, ViaNetwork.Twitter, ViaNetwork.Facebook, ViaNetwork.All }.Contains(viaNetwork);
      }
   }
}
