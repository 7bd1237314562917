using UnityEngine;

namespace Pelnovan.Behaviors {
  /// <summary>
  /// Start and Update have empty bodies, so this component does nothing per frame.
  /// </summary>
  public class Enemy : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
  }
}
