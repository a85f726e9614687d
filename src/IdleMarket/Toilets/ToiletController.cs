/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

namespace Zaltanix.IdleMarket.Toilets
{
    public class ToiletController : MonoBehaviour
    {
    }
}
