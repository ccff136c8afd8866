/*
 * Empty marker component: ScrollWithAnyChildObject does not add a drag component to a pressed
 * object that carries it.
 */
using UnityEngine;

namespace Scroll {
  public class ScrollWithAnyBlocker : MonoBehaviour {
  }
}
