// Stand-in for the Truss Physics soft-body components (Tx*): plain components, no soft-body simulation.
using UnityEngine;

public class TxBody : MonoBehaviour { }

public class TxSoftBody : TxBody { }

public class TxRigidBody : TxBody { }

public class TxConstraint : MonoBehaviour { }

public class TxTrussDesigner : MonoBehaviour { }
