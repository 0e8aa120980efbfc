<!-- Style of the DTM's documentation (GetDocumentation): the parameter groups as tables of name and
     value. It is embedded in the documentation XML, so it has no XML declaration. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:d="x-schema:DTMDocumentationSchema.xml" xmlns:fdt="x-schema:FDTDataTypesSchema.xml" exclude-result-prefixes="d fdt">
  <xsl:template match="/">
    <html><body><xsl:apply-templates select="d:FDT/d:DocumentVariables" /></body></html>
  </xsl:template>
  <xsl:template match="d:DocumentVariables">
    <h3><xsl:value-of select="@fdt:name" /></h3>
    <table border="1">
      <xsl:for-each select="d:DocumentVariable">
        <tr><td><xsl:value-of select="@fdt:name" /></td><td><xsl:value-of select="@fdt:display" /></td></tr>
      </xsl:for-each>
    </table>
    <xsl:apply-templates select="d:DocumentVariables" />
  </xsl:template>
</xsl:stylesheet>
