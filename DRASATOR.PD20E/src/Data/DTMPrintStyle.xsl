<?xml version="1.0" encoding="utf-8"?>
<!-- Style of the print view: the documentation's parameter groups as tables, under the header the
     print dialog fills in. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:d="x-schema:DTMDocumentationSchema.xml" xmlns:fdt="x-schema:FDTDataTypesSchema.xml" exclude-result-prefixes="d fdt">
  <xsl:param name="PROJECT_NAME" /><xsl:param name="PUMP_NAME" /><xsl:param name="CUSTOMER_NAME" /><xsl:param name="CUSTOMER_PHONE" /><xsl:param name="DATE" />
  <xsl:template match="/">
    <html><body>
      <p><xsl:value-of select="$PROJECT_NAME" /><br /><xsl:value-of select="$PUMP_NAME" /><br /><xsl:value-of select="$CUSTOMER_NAME" /><br /><xsl:value-of select="$CUSTOMER_PHONE" /><br /><xsl:value-of select="$DATE" /></p>
      <xsl:apply-templates select="d:FDT/d:DocumentVariables" />
    </body></html>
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
