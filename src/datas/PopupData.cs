/*
 * Wraps one PopupType value, set by the constructor and publicly writable afterward.
 */
using UnityEngine;
namespace datas
{
     public class PopupData
     {
          public PopupType type;
          public PopupData(PopupType type)
          {
               this.type = type;
          }
     }
}
