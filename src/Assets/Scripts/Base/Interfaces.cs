using UnityEngine;

namespace Interfaces {
    // what a debug selection shows of the selected object
    public interface IDebugSelection {
        string toStringDebug();
    }

    // a component whose list of positions can be read and replaced
    public interface PropertyPositions {
        Vector3[] getPositions();
        void setPositions(Vector3[] newPositions);
    }
}

// a one-line summary of a component for the inspector
public interface ISummaryInspector {
    string getSummary();
}
