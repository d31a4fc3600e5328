using System;

namespace Eve.Uebertragung
{
    /// <summary>
    /// Stellt Dinge für das Simulieren von Informationsübertragungen bereit, um Testergebnisse zu erreichen oder Probleme beim Data-Exchange nachzustellen.
    /// </summary>
    public interface ITransferSimulation
    {
        /// <summary>
        /// Gibt an, ob eine Übertragungssimulation aktiv ist, in welchem Fall die Anfragen abgefangen und stattdessen simulierte Antworten erzeugt werden.
        /// </summary>
        bool IsSimulationActive { get; }

        /// <summary>
        /// Gibt im Fall einer laufenden Simulation simulierte Antworten zurück. Ansonsten ist das Ergebnis null.
        /// </summary>
        /// <param name="url">Die URL, zu der die Anfrage geschickt werden sollte.</param>
        /// <param name="request">Die Bytes der Anfrage</param>
        /// <returns>Wenn die IsSimulationActive-Eigenschaft false ist, dann ist das Ergebnis null; ansonsten Bytes einer simulierten Antwort.</returns>
        byte[] SimulateTransfer(Uri url, byte[] request);
    }
}
