<?xml version="1.0" encoding="utf-8"?>
<!--
  XCCDF benchmark (1.1 or 1.2) to a CKL checklist with one iSTIG. Elements are matched by local
  name, so both XCCDF namespaces work. Parameters: classification (MARKING), filename (the library
  file name), uuid (shared by the iSTIG and its VULNs).
-->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8"/>
  <xsl:param name="classification" select="'UNCLASSIFIED'"/>
  <xsl:param name="filename" select="''"/>
  <xsl:param name="uuid" select="''"/>

  <xsl:variable name="b" select="/*[local-name()='Benchmark']"/>
  <xsl:variable name="title" select="$b/*[local-name()='title']"/>
  <xsl:variable name="version" select="$b/*[local-name()='version']"/>
  <xsl:variable name="releaseinfo" select="$b/*[local-name()='plain-text'][@id='release-info']"/>

  <xsl:template match="/">
    <CHECKLIST>
      <ASSET>
        <ROLE>None</ROLE>
        <ASSET_TYPE>Computing</ASSET_TYPE>
        <MARKING><xsl:value-of select="$classification"/></MARKING>
        <HOST_NAME/>
        <HOST_IP/>
        <HOST_MAC/>
        <HOST_FQDN/>
        <TARGET_COMMENT/>
        <TECH_AREA/>
        <TARGET_KEY><xsl:value-of select="($b//*[local-name()='Rule']/*[local-name()='reference']/*[local-name()='identifier'])[1]"/></TARGET_KEY>
        <WEB_OR_DATABASE>false</WEB_OR_DATABASE>
        <WEB_DB_SITE/>
        <WEB_DB_INSTANCE/>
      </ASSET>
      <STIGS>
        <iSTIG>
          <STIG_INFO>
            <xsl:call-template name="si"><xsl:with-param name="n" select="'version'"/><xsl:with-param name="d" select="$version"/></xsl:call-template>
            <xsl:call-template name="si"><xsl:with-param name="n" select="'classification'"/><xsl:with-param name="d" select="$classification"/></xsl:call-template>
            <xsl:call-template name="si"><xsl:with-param name="n" select="'customname'"/><xsl:with-param name="d" select="''"/></xsl:call-template>
            <xsl:call-template name="si"><xsl:with-param name="n" select="'stigid'"/><xsl:with-param name="d" select="$b/@id"/></xsl:call-template>
            <xsl:call-template name="si"><xsl:with-param name="n" select="'description'"/><xsl:with-param name="d" select="$b/*[local-name()='description']"/></xsl:call-template>
            <xsl:call-template name="si"><xsl:with-param name="n" select="'filename'"/><xsl:with-param name="d" select="$filename"/></xsl:call-template>
            <xsl:call-template name="si"><xsl:with-param name="n" select="'releaseinfo'"/><xsl:with-param name="d" select="$releaseinfo"/></xsl:call-template>
            <xsl:call-template name="si"><xsl:with-param name="n" select="'title'"/><xsl:with-param name="d" select="$title"/></xsl:call-template>
            <xsl:call-template name="si"><xsl:with-param name="n" select="'uuid'"/><xsl:with-param name="d" select="$uuid"/></xsl:call-template>
            <xsl:call-template name="si"><xsl:with-param name="n" select="'notice'"/><xsl:with-param name="d" select="$b/*[local-name()='notice']/@id"/></xsl:call-template>
            <xsl:call-template name="si"><xsl:with-param name="n" select="'source'"/><xsl:with-param name="d" select="$b/*[local-name()='reference']/*[local-name()='source']"/></xsl:call-template>
          </STIG_INFO>
          <xsl:apply-templates select="$b//*[local-name()='Group'][*[local-name()='Rule']]"/>
        </iSTIG>
      </STIGS>
    </CHECKLIST>
  </xsl:template>

  <xsl:template match="*[local-name()='Group']">
    <xsl:variable name="r" select="*[local-name()='Rule'][1]"/>
    <xsl:variable name="desc" select="string($r/*[local-name()='description'])"/>
    <VULN>
      <xsl:call-template name="sd"><xsl:with-param name="n" select="'Vuln_Num'"/><xsl:with-param name="d" select="@id"/></xsl:call-template>
      <xsl:call-template name="sd"><xsl:with-param name="n" select="'Severity'"/><xsl:with-param name="d" select="$r/@severity"/></xsl:call-template>
      <xsl:call-template name="sd"><xsl:with-param name="n" select="'Group_Title'"/><xsl:with-param name="d" select="*[local-name()='title']"/></xsl:call-template>
      <xsl:call-template name="sd"><xsl:with-param name="n" select="'Rule_ID'"/><xsl:with-param name="d" select="$r/@id"/></xsl:call-template>
      <xsl:call-template name="sd"><xsl:with-param name="n" select="'Rule_Ver'"/><xsl:with-param name="d" select="$r/*[local-name()='version']"/></xsl:call-template>
      <xsl:call-template name="sd"><xsl:with-param name="n" select="'Rule_Title'"/><xsl:with-param name="d" select="$r/*[local-name()='title']"/></xsl:call-template>
      <xsl:call-template name="tag"><xsl:with-param name="n" select="'Vuln_Discuss'"/><xsl:with-param name="t" select="'VulnDiscussion'"/><xsl:with-param name="desc" select="$desc"/></xsl:call-template>
      <xsl:call-template name="tag"><xsl:with-param name="n" select="'IA_Controls'"/><xsl:with-param name="t" select="'IAControls'"/><xsl:with-param name="desc" select="$desc"/></xsl:call-template>
      <xsl:call-template name="sd"><xsl:with-param name="n" select="'Check_Content'"/><xsl:with-param name="d" select="$r/*[local-name()='check']/*[local-name()='check-content']"/></xsl:call-template>
      <xsl:call-template name="sd"><xsl:with-param name="n" select="'Fix_Text'"/><xsl:with-param name="d" select="$r/*[local-name()='fixtext']"/></xsl:call-template>
      <xsl:call-template name="tag"><xsl:with-param name="n" select="'False_Positives'"/><xsl:with-param name="t" select="'FalsePositives'"/><xsl:with-param name="desc" select="$desc"/></xsl:call-template>
      <xsl:call-template name="tag"><xsl:with-param name="n" select="'False_Negatives'"/><xsl:with-param name="t" select="'FalseNegatives'"/><xsl:with-param name="desc" select="$desc"/></xsl:call-template>
      <xsl:call-template name="tag"><xsl:with-param name="n" select="'Documentable'"/><xsl:with-param name="t" select="'Documentable'"/><xsl:with-param name="desc" select="$desc"/></xsl:call-template>
      <xsl:call-template name="tag"><xsl:with-param name="n" select="'Mitigations'"/><xsl:with-param name="t" select="'Mitigations'"/><xsl:with-param name="desc" select="$desc"/></xsl:call-template>
      <xsl:call-template name="tag"><xsl:with-param name="n" select="'Potential_Impact'"/><xsl:with-param name="t" select="'PotentialImpacts'"/><xsl:with-param name="desc" select="$desc"/></xsl:call-template>
      <xsl:call-template name="tag"><xsl:with-param name="n" select="'Third_Party_Tools'"/><xsl:with-param name="t" select="'ThirdPartyTools'"/><xsl:with-param name="desc" select="$desc"/></xsl:call-template>
      <xsl:call-template name="tag"><xsl:with-param name="n" select="'Mitigation_Control'"/><xsl:with-param name="t" select="'MitigationControl'"/><xsl:with-param name="desc" select="$desc"/></xsl:call-template>
      <xsl:call-template name="tag"><xsl:with-param name="n" select="'Responsibility'"/><xsl:with-param name="t" select="'Responsibility'"/><xsl:with-param name="desc" select="$desc"/></xsl:call-template>
      <xsl:call-template name="tag"><xsl:with-param name="n" select="'Security_Override_Guidance'"/><xsl:with-param name="t" select="'SeverityOverrideGuidance'"/><xsl:with-param name="desc" select="$desc"/></xsl:call-template>
      <xsl:call-template name="sd"><xsl:with-param name="n" select="'Check_Content_Ref'"/><xsl:with-param name="d" select="$r/*[local-name()='check']/*[local-name()='check-content-ref']/@name"/></xsl:call-template>
      <xsl:call-template name="sd"><xsl:with-param name="n" select="'Weight'"/><xsl:with-param name="d" select="$r/@weight"/></xsl:call-template>
      <xsl:call-template name="sd"><xsl:with-param name="n" select="'Class'"/><xsl:with-param name="d" select="'Unclass'"/></xsl:call-template>
      <xsl:call-template name="sd"><xsl:with-param name="n" select="'STIGRef'"/><xsl:with-param name="d" select="concat($title, ' :: Version ', $version, ', ', $releaseinfo)"/></xsl:call-template>
      <xsl:call-template name="sd"><xsl:with-param name="n" select="'TargetKey'"/><xsl:with-param name="d" select="$r/*[local-name()='reference']/*[local-name()='identifier']"/></xsl:call-template>
      <xsl:call-template name="sd"><xsl:with-param name="n" select="'STIG_UUID'"/><xsl:with-param name="d" select="$uuid"/></xsl:call-template>
      <xsl:for-each select="$r/*[local-name()='ident'][@system='http://cyber.mil/legacy']">
        <xsl:call-template name="sd"><xsl:with-param name="n" select="'LEGACY_ID'"/><xsl:with-param name="d" select="."/></xsl:call-template>
      </xsl:for-each>
      <xsl:for-each select="$r/*[local-name()='ident'][contains(@system, '/cci')]">
        <xsl:call-template name="sd"><xsl:with-param name="n" select="'CCI_REF'"/><xsl:with-param name="d" select="."/></xsl:call-template>
      </xsl:for-each>
      <STATUS>Not_Reviewed</STATUS>
      <FINDING_DETAILS/>
      <COMMENTS/>
      <SEVERITY_OVERRIDE/>
      <SEVERITY_JUSTIFICATION/>
    </VULN>
  </xsl:template>

  <!-- One SI_DATA entry of STIG_INFO. -->
  <xsl:template name="si">
    <xsl:param name="n"/>
    <xsl:param name="d"/>
    <SI_DATA><SID_NAME><xsl:value-of select="$n"/></SID_NAME><SID_DATA><xsl:value-of select="$d"/></SID_DATA></SI_DATA>
  </xsl:template>

  <!-- One STIG_DATA attribute of a VULN. -->
  <xsl:template name="sd">
    <xsl:param name="n"/>
    <xsl:param name="d"/>
    <STIG_DATA><VULN_ATTRIBUTE><xsl:value-of select="$n"/></VULN_ATTRIBUTE><ATTRIBUTE_DATA><xsl:value-of select="$d"/></ATTRIBUTE_DATA></STIG_DATA>
  </xsl:template>

  <!-- A field of the rule description, which holds escaped pseudo-XML such as <VulnDiscussion>..</VulnDiscussion>. -->
  <xsl:template name="tag">
    <xsl:param name="n"/>
    <xsl:param name="t"/>
    <xsl:param name="desc"/>
    <xsl:call-template name="sd">
      <xsl:with-param name="n" select="$n"/>
      <xsl:with-param name="d" select="substring-before(substring-after($desc, concat('&lt;', $t, '&gt;')), concat('&lt;/', $t, '&gt;'))"/>
    </xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
