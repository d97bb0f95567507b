namespace Galsavel.Sinapsis.Core.Audit
{
    /// <summary>
    /// The audited entities; each name is the name of its table and, with "ID", of its key column.
    /// </summary>
    public enum Entity
    {
        GenericSocialNetwork,
        Idioma,
        NivelEducacionEstudiante,
        NivelEvaluacion,
        OrigenPersona,
        ProyecoInvestigacion,
        SituacionLaboral,
        TipoProductos,
        TipoResultado,
        GenericInformation,
        OR_Forms,
        Aseguradora,
        Deceso,
        Seguro,
        EmployeeLog,
        FormInformation,
        OR_OneRecordGenericForms,
        OR_OneRecordGenericFormsLog,
        OR_OneRecordSportForms,
        Student,
        AlliedUniversity,
        University,
        ContactoAliado,
        ContactoBeneficiario,
        ContactoEstudiante,
        ContactoInvestigadorExterno,
        ContactoOrganzacion,
        ContactoPersonaNatural,
        ProyectoTrabajoGrado
    }
}
